/*
 * Query row with three cfg columns; cfg_cgc lands in the property cfgCnpj, and only CfgIndHomecare
 * is non-nullable.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class CfgDTO
    {
        [Column("cfg_emp")] public string? CfgEmp { get; set; }
        [Column("cfg_cgc")] public string? cfgCnpj { get; set; }
        [Column("cfg_ind_homecare")] public string CfgIndHomecare { get; set; }
    }
}
