/*
 * Defines the payload built for sending. SumarioDeAltaEnvio carries scalar fields plus lists of
 * allergies, care plans, clinical conditions, medications and procedures, and each list item is
 * one of the classes below. System.Text.Json writes every property under the name fixed by its
 * JsonPropertyName. Renaming a C# property therefore leaves the wire format unchanged, while
 * editing an attribute string changes what the receiver gets. The three JsonIgnore fields travel
 * with the object in memory but never reach the JSON, and the whole object is sent inside
 * BarramentoEnvio.
 */
using System.Text.Json.Serialization;

namespace worker_sa.Modelo
{
    public class SumarioDeAltaEnvio
    {
        /// <summary>
        /// Lists are written as JSON arrays; a list left null is written as null rather than as an
        /// empty array, unless serializer options say otherwise.
        /// </summary>
        [JsonPropertyName("alergias")] public List<AlergiaEnvio> Alergias { get; set; }
        [JsonPropertyName("planoCuidados")] public List<PlanoCuidadoEnvio> PlanoCuidados { get; set; }
        [JsonPropertyName("caraterAtendimento")] public string CaraterAtendimento { get; set; }
        [JsonPropertyName("tipoProfissionalExecutante")] public string TipoProfissionalExecutante { get; set; }
        [JsonPropertyName("cboProfissionalExecutante")] public string CboProfissionalExecutante { get; set; }
        [JsonPropertyName("cnesExecutor")] public string CnesExecutor { get; set; }
        [JsonPropertyName("condicoesClinicas")] public List<CondicaoClinicaEnvio> CondicoesClinicas { get; set; }
        [JsonPropertyName("cpfPaciente")] public string CpfPaciente { get; set; }
        [JsonPropertyName("cpfProfissionalExecutante")] public string CpfProfissionalExecutante { get; set; }
        /// <summary>
        /// The nullable dates write null when unset; set values come out as ISO 8601 text, carrying
        /// Z or an offset only when the DateTime Kind is Utc or Local.
        /// </summary>
        [JsonPropertyName("dataAtendimento")] public DateTime? DataAtendimento { get; set; }
        [JsonPropertyName("dataHoraInicioAtendimento")] public DateTime? DataHoraInicioAtendimento { get; set; }
        [JsonPropertyName("dataHoraFimAtendimento")] public DateTime? DataHoraFimAtendimento { get; set; }
        [JsonPropertyName("descricaoPerfilDocumento")] public string DescricaoPerfilDocumento { get; set; }
        [JsonPropertyName("procedenciaAtendimento")] public string ProcedenciaAtendimento { get; set; }
        [JsonPropertyName("descricaoProcedenciaAtendimento")] public string DescricaoProcedenciaAtendimento { get; set; }
        /// <summary>
        /// JSON names are taken verbatim from the attributes, including the lowercase d in
        /// tipodeAlta, and no naming policy overrides them.
        /// </summary>
        [JsonPropertyName("tipodeAltaAtendimento")] public string TipodeAltaAtendimento { get; set; }
        [JsonPropertyName("descricaoTipodeAltaAtendimento")] public string DescricaoTipodeAltaAtendimento { get; set; }
        [JsonPropertyName("idAtendimentoSistemaOrigem")] public string IdAtendimentoSistemaOrigem { get; set; }
        [JsonPropertyName("idSistemaOrigem")] public string IdSistemaOrigem { get; set; }
        [JsonPropertyName("oidSistemaOrigem")] public string OidSistemaOrigem { get; set; }
        [JsonPropertyName("medicamentos")] public List<MedicamentoEnvio> Medicamentos { get; set; }
        [JsonPropertyName("procedimentos")] public List<ProcedimentoEnvio> Procedimentos { get; set; }
        [JsonPropertyName("resumoEvolucaoClinica")] public string ResumoEvolucaoClinica { get; set; }
        [JsonPropertyName("statusResumoEvolucaoClinica")] public string StatusResumoEvolucaoClinica { get; set; }
        /// <summary>
        /// A statusPrescricao also exists on each MedicamentoEnvio; the two are separate values on
        /// different objects.
        /// </summary>
        [JsonPropertyName("statusAtendimento")] public string StatusAtendimento { get; set; }
        [JsonPropertyName("statusPrescricao")] public string StatusPrescricao { get; set; }
        [JsonPropertyName("timestamp")] public DateTime? Timestamp { get; set; }
        [JsonPropertyName("modalidadeAssistencial")] public string ModalidadeAssistencial { get; set; }
        [JsonPropertyName("tipoAtendimento")] public string TipoAtendimento { get; set; }
        [JsonPropertyName("tipoPerfilDocumento")] public string TipoPerfilDocumento { get; set; }
        [JsonPropertyName("statusPerfilDocumento")] public string StatusPerfilDocumento { get; set; }
        [JsonPropertyName("uuid1")] public string Uuid1 { get; set; }

        // Campos internos não enviados pelo JSON
        [JsonIgnore] public int PacReg { get; set; }
        /// <summary>
        /// HspNum is a short and CthNum a nullable int, and PacReg above is an int. These match
        /// HspDTO.HspNum, LogResFenretixDTO.RspCth and HspDTO.HspPac, so those values copy over
        /// without conversion.
        /// </summary>
        [JsonIgnore] public short HspNum { get; set; }
        [JsonIgnore] public int? CthNum { get; set; }
    }

    /// <summary>
    /// One allergy entry. Only the category is dropped from the JSON when null; the other strings
    /// are written as null.
    /// </summary>
    public class AlergiaEnvio
    {
        [JsonPropertyName("categoriaSubstanciaAlergia"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? CategoriaSubstanciaAlergia { get; set; }
        [JsonPropertyName("codigoAlergia")] public string CodigoAlergia { get; set; }
        [JsonPropertyName("confirmacaoAlergia")] public string ConfirmacaoAlergia { get; set; }
        [JsonPropertyName("descricaoAlergia")] public string DescricaoAlergia { get; set; }
        [JsonPropertyName("gravidadeAlergia")] public string GravidadeAlergia { get; set; }
        [JsonPropertyName("statusAlergia")] public string StatusAlergia { get; set; }
        /// <summary>
        /// Non-nullable, unlike AlergiaDTO.DataRegistroAlergia, so it is always written, as
        /// default(DateTime) if nothing sets it.
        /// </summary>
        [JsonPropertyName("dataRegistroAlergia")] public DateTime DataRegistroAlergia { get; set; }
    }

    /// <summary>
    /// One diagnosis entry; its registration date is non-nullable and is always written.
    /// </summary>
    public class CondicaoClinicaEnvio
    {
        [JsonPropertyName("codigoDiagnosticoCID")] public string CodigoDiagnosticoCID { get; set; }
        [JsonPropertyName("dataRegistroDiagnostico")] public DateTime DataRegistroDiagnostico { get; set; }
        [JsonPropertyName("descricaoDiagnosticoCID")] public string DescricaoDiagnosticoCID { get; set; }
        [JsonPropertyName("statusDiagnostico")] public string StatusDiagnostico { get; set; }
        [JsonPropertyName("tipoDiagnostico")] public string TipoDiagnostico { get; set; }
        [JsonPropertyName("tipoDiagnosticoPrincipal")] public string TipoDiagnosticoPrincipal { get; set; }
    }

    /// <summary>
    /// One prescription line, with prescriber fields, catmat code and description, unit, route and
    /// posology text.
    /// </summary>
    public class MedicamentoEnvio
    {
        [JsonPropertyName("codigoCatmat")] public string CodigoCatmat { get; set; }
        [JsonPropertyName("codigoMedicoAssinante1Prescricao")] public string CodigoMedicoAssinante1Prescricao { get; set; }
        /// <summary>
        /// This is a plain int, whereas MedicamentoDTO.UndMedRndsCod is int?, so a null source
        /// value has to become some integer before it lands here; left unset it writes 0.
        /// </summary>
        [JsonPropertyName("codigoUnidadeMedidaPrescricao")] public int CodigoUnidadeMedidaPrescricao { get; set; }
        [JsonPropertyName("descricaoUnidadeMedidaPrescricao")] public string DescricaoUnidadeMedidaPrescricao { get; set; }
        [JsonPropertyName("cpfMedicoAssinante1Prescricao")] public string CpfMedicoAssinante1Prescricao { get; set; }
        [JsonPropertyName("crmMedicoAssinante1Prescricao")] public string CrmMedicoAssinante1Prescricao { get; set; }
        [JsonPropertyName("dataPrescricao")] public DateTime? DataPrescricao { get; set; }
        [JsonPropertyName("descricaoMedicamentoCatmat")] public string DescricaoMedicamentoCatmat { get; set; }
        [JsonPropertyName("descricaoViaPrescricao")] public string DescricaoViaPrescricao { get; set; }
        [JsonPropertyName("idPrescricao")] public string IdPrescricao { get; set; }
        [JsonPropertyName("nomeMedicoAssinante1Prescricao")] public string NomeMedicoAssinante1Prescricao { get; set; }
        [JsonPropertyName("posologiaPrescricao")] public string PosologiaPrescricao { get; set; }
        [JsonPropertyName("statusPrescricao")] public string StatusPrescricao { get; set; }
        [JsonPropertyName("tipoPrescricao")] public string TipoPrescricao { get; set; }
        [JsonPropertyName("viaPrescricao")] public string ViaPrescricao { get; set; }
    }

    /// <summary>
    /// One procedure entry; its professional and executor fields share names with the summary-level
    /// ones but hold separate values per procedure.
    /// </summary>
    public class ProcedimentoEnvio
    {
        [JsonPropertyName("cboProfissionalExecutante")] public string CboProfissionalExecutante { get; set; }
        [JsonPropertyName("cnesExecutor")] public string CnesExecutor { get; set; }
        [JsonPropertyName("codigoTuss")] public string CodigoTuss { get; set; }
        [JsonPropertyName("cpfProfissionalExecutante")] public string CpfProfissionalExecutante { get; set; }
        /// <summary>
        /// Nullable, so an unset execution date is written as null.
        /// </summary>
        [JsonPropertyName("dataExecucaoProcedimento")] public DateTime? DataExecucaoProcedimento { get; set; }
        [JsonPropertyName("descricaoProcedimento")] public string DescricaoProcedimento { get; set; }
        [JsonPropertyName("numeroAutorizacao")] public string NumeroAutorizacao { get; set; }
        [JsonPropertyName("statusLaudo")] public string StatusLaudo { get; set; }
        [JsonPropertyName("tipoAutorizacao")] public string TipoAutorizacao { get; set; }
    }

    /// <summary>
    /// One care-plan entry made of a status, a text and a type, all written even when null.
    /// </summary>
    public class PlanoCuidadoEnvio
    {
        [JsonPropertyName("statusPlanoCuidados")] public string StatusPlanoCuidados { get; set; }
        [JsonPropertyName("textoPlanoCuidados")] public string TextoPlanoCuidados { get; set; }
        [JsonPropertyName("tipoPlanoCuidados")] public string TipoPlanoCuidados { get; set; }
    }
}
