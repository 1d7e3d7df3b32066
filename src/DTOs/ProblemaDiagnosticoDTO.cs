/*
 * Maps the columns of a patient's problem or diagnosis row to properties through [Column]
 * attributes, and the context registers the type as keyless, so it is only read. PdgDthrReg is
 * nullable so rows without a registration time still load.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_sa.DTOs
{
    /// <summary>
    /// Representa um DTO emplocado do problema/diagnóstico o paciente
    /// </summary>
    public class ProblemaDiagnosticoDTO
    {
        [Column("cid_cod")]
        public string CidCod { get; set; }

        [Column("pdg_dthr_reg")]
        public DateTime? PdgDthrReg { get; set; } = null;

        [Column("cid_nome")]
        public string CidNome { get; set; }

        [Column("pdg_stat")]
        public string PdgStat { get; set; }

        [Column("pdg_proced")]
        public string PdgProced { get; set; }

        [Column("pdg_principal")]
        public string PdgPrincipal { get; set; }

        [Column("pdg_diag_periodo")]
        public string PdgDiagPeriodo { get; set; }
    }
}
