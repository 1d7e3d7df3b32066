/*
 * Carries one integration parameter row. Each property is tied to a named database column by its
 * Column attribute, and the integer column starts at zero, which is also an int's default.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    /// <summary>
    /// Representa um parametro de integração
    /// </summary>
    public class ParametroIntegracaoDTO
    {
        [Column("pin_int_cod")]
        public string PinIntCod { get; set; }

        [Column("pin_config")]
        public string PinConfig { get; set; }

        [Column("pin_valor")]
        public string PinValor { get; set; }

        [Column("pin_gcc_cod")]
        public string PinGccCod { get; set; }

        [Column("uin_cod")]
        public int UinCod { get; set; } = 0;
    }
}
