/*
 * Carries one discharge-summary row from a keyless query, with each property bound to the column
 * named in its [Column] attribute. hspPac and hspNum hold the hsp_pac and hsp_num pair that the
 * context uses as the composite key of the hsp table. Nullable types mark the columns that may
 * come back empty.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    /// <summary>
    /// Representa um DTO emplocado do sumário de alta
    /// </summary>
    public class SumarioDeAltaDTO
    {
        [Column("tipo_busca")]
        public string tipoBusca { get; set; }

        [Column("hsp_tipo")]
        public string hspTipo { get; set; }

        [Column("hsp_pac")]
        public int hspPac { get; set; } = 0;

        [Column("hsp_num")]
        public short hspNum { get; set; } = 0;

        [Column("cth_dthr_fin")]
        public DateTime? CthDthrFim { get; set; } = null;

        [Column("cth_num")]
        public int? CthNum { get; set; } = null;

        [Column("hsp_str_cod")]
        public string HspStrCod { get; set; }

        [Column("hsp_trat_int")]
        public string HspTratInt { get; set; }

        [Column("hsp_modalidade")]
        public string HspModalidade { get; set; }

        [Column("hsp_tpa")]
        public string HspTpa { get; set; }

        [Column("hsp_dthra")]
        public DateTime? HspDthra { get; set; } = null;

        /// <summary>
        /// Unlike HspDthra, this date is non-nullable, so a null hsp_dthre would fail to load.
        /// MinValue is only the default before loading.
        /// </summary>
        [Column("hsp_dthre")]
        public DateTime HspDthre { get; set; } = DateTime.MinValue;

        [Column("cth_status")]
        public string CthStatus { get; set; }

        [Column("hsp_mod_ass")]
        public string HspModAss { get; set; }

        [Column("pac_numcpf")]
        public string PacNumCpf { get; set; }

        [Column("emp_cnes")]
        public string EmpCnes { get; set; }

        /// <summary>
        /// The property name does not follow the column: HspProced is read from hsp_p_cod_res.
        /// </summary>
        [Column("hsp_p_cod_res")]
        public string HspProced { get; set; }

        [Column("hsp_procedencia_alta")]
        public string HspProcedenciaAlta { get; set; }

        [Column("psv_cpf")]
        public string PsvCpf { get; set; }

        [Column("esp_cbo_tiss_3")]
        public string EspCboTiss { get; set; }

        [Column("cnv_p_valor")]
        public string CnvParmValor { get; set; }

        [Column("cnv_ind_guia_item")]
        public string CnvIndGuiaItem { get; set; }

        /// <summary>
        /// Excluded from mapping, so queries never fill it, and it stays null until code sets it
        /// after loading.
        /// </summary>
        [NotMapped]
        public string HspRelAltaEvolucao { get; set; }
    }
}
