/*
 * Maps the LWL table. Each row records a date and time, an optional login of up to 10 characters,
 * a URL and a method, and the ids of two Nwa rows, one for the send side and one for the return
 * side. StringLength caps the text columns for validation and schema, and LWL_MSG is stored as a
 * text column. The two navigation properties let a query load both Nwa rows through those ids.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.Entity.worker_sa.Entity
{
    [Table("LWL")]
    public class Lwl
    {
        [Key]
        [Column("LWL_ID")]
        public int LwlId { get; set; }

        [Column("LWL_DTHR")]
        public DateTime LwlDthr { get; set; }

        [Column("LWL_USR_LOGIN")]
        [StringLength(10)]
        public string? LwlUsrLogin { get; set; }

        [Column("LWL_GR_SES_ID")]
        public int LwlGrSesId { get; set; }

        [Column("LWL_URL")]
        [StringLength(200)]
        public string? LwlUrl { get; set; }

        [Column("LWL_METHOD")]
        [StringLength(100)]
        public string? LwlMethod { get; set; }

        /// <summary>
        /// This id is non-nullable, so by Entity Framework convention the relationship to NwaEnvio
        /// is required, and LWL_NWA_ID_RETORNO below does the same for NwaRetorno.
        /// </summary>
        [Column("LWL_NWA_ID_ENVIO")]
        public int LwlNwaIdEnvio { get; set; }

        [Column("LWL_NWA_ID_RETORNO")]
        public int LwlNwaIdRetorno { get; set; }

        [Column("LWL_B2B_PADRAO")]
        [StringLength(10)]
        public string? LwlB2bPadrao { get; set; }

        [Column("LWL_OSM_SERIE")]
        public short? LwlOsmSerie { get; set; }

        [Column("LWL_OSM_NUM")]
        public int? LwlOsmNum { get; set; }

        [Column("LWL_MSG", TypeName = "text")]
        public string? LwlMsg { get; set; }

        [Column("LWL_NUM_ORIGEM")]
        [StringLength(100)]
        public string? LwlNumOrigem { get; set; }

        [Column("LWL_VERSAO")]
        [StringLength(20)]
        public string? LwlVersao { get; set; }

        [Column("lwl_smm_num")]
        public int? LwlSmmNum { get; set; }


        [Column("lwl_ind_pdf")]
        [StringLength(1)]
        public string LwlIndPdf { get; set; }


        [Column("LWL_RCL_COD")]
        [StringLength(8)]
        public string LwlRclCod { get; set; }


        [Column("LWL_TABELA")]
        [StringLength(50)]
        public string LwlTabela { get; set; }


        [Column("LWL_CHAVE")]
        [StringLength(100)]
        public string LwlChave { get; set; }

        // Propriedades de navegação
        [ForeignKey("LwlNwaIdEnvio")]
        public virtual Nwa NwaEnvio { get; set; }

        [ForeignKey("LwlNwaIdRetorno")]
        public virtual Nwa NwaRetorno { get; set; }
    }
}
