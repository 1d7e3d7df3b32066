/*
 * Query row for the rsp columns: patient and number, optional hsp, cth and osm references, several
 * timestamps, a status and message, login and profile, the two Nwa ids, an attempt count and a
 * resend time. Login and profile start as empty strings, so they are not null unless a query sets
 * them so.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class LogResFenretixDTO
    {
        [Column("rsp_pac")] public int RspPac { get; set; }
        [Column("rsp_num")] public int RspNum { get; set; }
        [Column("rsp_hsp")] public short? RspHsp { get; set; }
        [Column("rsp_cth")] public int? RspCth { get; set; }
        [Column("rsp_osm_serie")] public short? RspOsmSerie { get; set; }
        [Column("rsp_osm_num")] public int? RspOsmNum { get; set; }
        [Column("rsp_dthr")] public DateTime? RspDthr { get; set; }
        [Column("rsp_dthr_geracao")] public DateTime? RspDthrGeracao { get; set; }
        [Column("rsp_dthr_envio")] public DateTime? RspDthrEnvio { get; set; }
        [Column("rsp_status")] public string? RspStatus { get; set; }
        [Column("rsp_mensagem")] public string? RspMensagem { get; set; }
        [Column("rsp_usr_login")] public string RspUsrLogin { get; set; } = string.Empty;
        [Column("rsp_perfil")] public string RspPerfil { get; set; } = string.Empty;
        /// <summary>
        /// These ids are nullable here, while Lwl holds its Nwa ids as non-nullable ints, so
        /// copying into Lwl needs an explicit conversion or fallback for null.
        /// </summary>
        [Column("rsp_nwa_id_envio")] public int? RspNwaIdEnvio { get; set; }
        [Column("rsp_nwa_id_retorno")] public int? RspNwaIdRetorno { get; set; }
        [Column("rsp_ntentativa")] public int? RspNtentativa { get; set; }
        [Column("rsp_dthr_reenvio")] public DateTime? RspDthrReenvio { get; set; }
    }
}
