/*
 * Query row with two nullable columns, esm_default and esp_cbo_tiss_3.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class EspecialidadeDTO
    {
        [Column("esm_default")]
        public string? EsmDefault { get; set; }

        [Column("esp_cbo_tiss_3")]
        public string? EspCboTiss3 { get; set; }
    }
}
