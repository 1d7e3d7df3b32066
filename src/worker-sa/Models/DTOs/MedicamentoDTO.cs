/*
 * Query row for one prescription: patient, hsp and prescription number, type and text, prescriber
 * CRM, CPF and name, start time, two catmat code columns, unit, route and treatment duration.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class MedicamentoDTO
    {
        /// <summary>
        /// The value-type members without ? (PscPac, PscHsp, PscNum, PsvCrm) cannot hold a null
        /// from the result set; the other numeric and date members can.
        /// </summary>
        [Column("psc_pac")] public int PscPac { get; set; }
        [Column("psc_hsp")] public short PscHsp { get; set; }
        [Column("psc_num")] public short PscNum { get; set; }
        [Column("psc_tip")] public string PscTip { get; set; }
        /// <summary>
        /// bul_catmat_cod and cad_catmat_cod arrive as separate nullable columns, so either may be
        /// empty independently of the other.
        /// </summary>
        [Column("bul_catmat_cod")] public string? BulCatmatCod { get; set; }
        [Column("psv_crm")] public int PsvCrm { get; set; }
        [Column("psv_cpf")] public string? PsvCpf { get; set; }
        [Column("psv_nome")] public string PsvNome { get; set; }
        [Column("psc_med")] public int? PscMed { get; set; }
        [Column("psc_dhini")] public DateTime? PscDhIni { get; set; }
        [Column("cad_catmat_cod")] public string? CadCatmatCod { get; set; }
        [Column("und_med_rnds_cod")] public int? UndMedRndsCod { get; set; }
        [Column("und_med_rnds_nome")] public string? UndMedRndsNome { get; set; }
        [Column("cad_catmat_princ_atv")] public string? CadCatmatPrincAtv { get; set; }
        [Column("cad_catmat_formfarm")] public string? CadCatmatFormFarm { get; set; }
        [Column("bvi_via_rnds_cod")] public string? BviViaRndsCod { get; set; }
        [Column("via_rnds_descricao")] public string? ViaRndsDescricao { get; set; }
        [Column("psc_txt")] public string PscTxt { get; set; }
        [Column("psc_dur_trat")] public int? PscDurTrat { get; set; }
    }
}
