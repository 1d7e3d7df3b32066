using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    /// <summary>
    /// Representa um DTO emplocado do plano de cuidados de um paciente
    /// </summary>
    public class PlanoCuidadoDTO
    {
        [Column("dpd_descr")]
        public string DpdDescr { get; set; }

        [Column("dpd_tipo_cons_res")]
        public string DpdTipoConsRes { get; set; }

        [Column("dpd_conduta_status")]
        public string DpdCondutaStatus { get; set; }
    }
}
