/*
 * Receives one allergy row from a query, with each property tied to a result column by its Column
 * attribute. Every member is nullable, so a row with missing values still fills in. The catmat
 * code and active-ingredient columns come along with the allergy's status, severity, confirmation,
 * category, code, name and registration time.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class AlergiaDTO
    {
        [Column("app_status")]
        public string? AppStatus { get; set; }

        [Column("app_gravidade")]
        public string? AppGravidade { get; set; }

        [Column("app_confirmacao")]
        public string? AppConfirmacao { get; set; }

        [Column("tpa_rnds_nome_interno")]
        public string? CategoriaSubstancia { get; set; }

        [Column("ale_rnds_nome_interno")]
        public string? CodAlergia { get; set; }

        [Column("ale_rnds_nome_exibicao")]
        public string? DescAlergia { get; set; }

        [Column("app_reg_dthr")]
        public DateTime? DataRegistroAlergia { get; set; }

        [Column("cad_catmat_cod")]
        public string? CadCatmatCod { get; set; }

        [Column("cad_catmat_princ_atv")]
        public string? CadCatmatPrincAtv { get; set; }
    }
}
