/*
 * Read-only shape for a patient's procedure rows: each property receives the column named in its
 * [Column] attribute, and the context declares the type keyless. The fields combine procedure
 * codes, descriptions, a record time and status, and professional identifiers.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    /// <summary>
    /// Representa um DTO emplocado de um procedimento de um paciente
    /// </summary>
    public class ProcedimentoDTO
    {
        [Column("smm_tpcod")]
        public string SmmTpCod { get; set; }

        [Column("smm_cod")]
        public string SmmCod { get; set; }

        [Column("smm_pre_ccv")]
        public string SmmPreCcv { get; set; }

        [Column("smm_ctle_cnv")]
        public string SmmCtleCnv { get; set; }

        [Column("pre_cnv_descr")]
        public string PreCnvDescr { get; set; }

        [Column("smk_desc_extendida")]
        public string SmkDescExtendida { get; set; }

        [Column("smk_nome")]
        public string SmkNome { get; set; }

        /// <summary>
        /// Nullable, so a missing record time loads as null instead of breaking materialization.
        /// </summary>
        [Column("rcl_dthr")]
        public DateTime? RclDthr { get; set; } = null;

        [Column("rcl_stat")]
        public string RclStat { get; set; }

        [Column("psv_cpf")]
        public string PsvCpf { get; set; }

        /// <summary>
        /// Non-nullable int, so a null in psv_cod cannot be loaded. The 0 only holds before EF
        /// assigns the value.
        /// </summary>
        [Column("psv_cod")]
        public int PsvCod { get; set; } = 0;

        [Column("osm_ctle_cnv")]
        public string OsmCtleCnv { get; set; }
    }
}
