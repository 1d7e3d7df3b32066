/*
 * Maps the CNT table as an entity whose two key-marked columns, CNT_SERIE and CNT_TIPO, together
 * identify a row, while CNT_NUM is an optional integer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.Entity.worker_sa.Entity
{
    [Table("CNT")]
    public class Cnt
    {
        [Key]
        [Column("CNT_SERIE")]
        public short Serie { get; set; }

        
        [Column("CNT_NUM")]
        public int? Numero { get; set; }

        [Key]
        [Column("CNT_TIPO")]
        [StringLength(3)]
        public string Tipo { get; set; } = string.Empty;
    }
}
