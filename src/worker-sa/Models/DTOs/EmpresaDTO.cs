/*
 * Query row carrying only the nullable emp_cnes column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    public class EmpresaDTO
    {
        [Column("emp_cnes")]
        public string? EmpCnes { get; set; }
    }
}
