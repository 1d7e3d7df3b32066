/*
 * Query row whose hsp_pac and hsp_num pair (an int and a short) match the types of
 * SumarioDeAltaEnvio's PacReg and HspNum.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class HspDTO
    {
        [Column("hsp_pac")] public int HspPac { get; set; }
        [Column("hsp_num")] public short HspNum { get; set; }
        [Column("hsp_rel_alta_evolucao")] public string? HspRelAltaEvolucao { get; set; }
    }
}
