/*
 * Maps a template row that the context keys on integration code, configuration and version
 * together. TpTemplate holds the template content as a string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    /// <summary>
    /// Representa um DTO emplocado do template do fenretix
    /// </summary>
    public class TemplateFenretixDTO
    {
        [Column("tp_pin_int_cod")]
        public string TpPinIntCod { get; set; }

        [Column("tp_pin_config")]
        public string TpPinConfig { get; set; }

        [Column("tp_versao")]
        public int TpVersao { get; set; } = 0;

        [Column("tp_template")]
        public string TpTemplate { get; set; }
    }
}
