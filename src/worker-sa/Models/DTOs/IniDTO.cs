/*
 * Query row of three nullable strings read from the ini_ing_cod, ini_cod and ini_valor columns.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class IniDTO
    {
        [Column("ini_ing_cod")]
        public string? IniIngCod { get; set; }
        [Column("ini_cod")]
        public string? IniCod { get; set; }
        [Column("ini_valor")]
        public string? IniValor { get; set; }
    }
}
