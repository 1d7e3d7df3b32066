/*
 * Builds discharge summaries from repository rows and sends each one to a FHIR template service.
 * ProcessarAsync reads a start date and loads the summaries from that date onward. It loads the
 * configuration and the integration parameters once, then handles each summary in turn. For each
 * one it selects parameters by the numeric value of CnvParmValor, checks the CBO, and resolves
 * CNES, dates, origin identifier and coded fields. The DeParaList* mappers add procedures,
 * allergies, diagnoses, care plans and medications, and the payload is sent with a token cached
 * per uinCod.
 */
using System.Text.Json;
using worker_sa.Interface;
using Microsoft.Extensions.Logging;
using worker_sa.Modelo;
using worker_sa.DTOs;
using worker_resultado.Interface;



namespace worker_sa.Services
{
    /// <summary>
    /// Holds no state between calls except the injected services; the token cache and all
    /// per-summary values are locals of ProcessarAsync, so each run starts fresh.
    /// </summary>
    public class SumarioDeAltaService : ISumarioDeAltaService
    {
        /// <summary>
        /// Every database read goes through this repository, including the nested per-procedure
        /// specialty lookup in DeParaListProcedimentosEnvio.
        /// </summary>
        private readonly ISumarioDeAltaRepository _repositorioSumarioDeAlta;
        private readonly ILogResFenretixService _logResFenretix;
        private readonly IFhirService _fhirService;
        private readonly ILogger<ISumarioDeAltaService> _logger;

        public SumarioDeAltaService(
            ISumarioDeAltaRepository sumarioDeAltaRepository,
            IFhirService fhirService,
            ILogger<ISumarioDeAltaService> logger,
            ILogResFenretixService logResFenretix
            )
        {
            _repositorioSumarioDeAlta = sumarioDeAltaRepository;
            _fhirService = fhirService;
            _logger = logger;
            _logResFenretix = logResFenretix;


        }

        /// <summary>
        /// Writes an error record through the log service with status flag "E", the patient, stay
        /// and account numbers, and zeros for the remaining numeric arguments.
        /// </summary>
        public async Task logarErro(int pacReg, short hspNum, int? cthNum, string erro)
        {
            await _logResFenretix.GerarLogResFenretix(0, 0, pacReg, hspNum, cthNum, "E", 0, erro);

        }

        /// <summary>
        /// Returns the repository value unchanged; nothing in this class reads it.
        /// </summary>
        public Task<double> BuscarIntervaloProcessamento()
        {
            return _repositorioSumarioDeAlta.BuscarIntervaloProcessamento();
        }

        /// <summary>
        /// The only rule checked is that the executing professional has a CBO. On false the reason
        /// is logged with type "E" and the caller skips the summary before any further queries.
        /// </summary>
        private async Task<bool> validarCamposObrigatorios(SumarioDeAltaDTO sa)
        {
            if (sa.EspCboTiss == null)
            {
                await logarErro(sa.hspPac, sa.hspNum, sa.CthNum, "Profissional executante sem CBO");
                return false;
            }

            return true;


        }


        /// <summary>
        /// Processes one batch. Exceptions from the repository or FHIR calls are not caught here,
        /// so one failure ends the loop for the remaining summaries.
        /// </summary>
        public async Task ProcessarAsync()
        {
           
            // The start date bounds the summary query and appears in the log when nothing is
            // found.
            DateTime dataIni = await _repositorioSumarioDeAlta.BuscarDataInicial();

            

            List<SumarioDeAltaDTO> sumarios = await _repositorioSumarioDeAlta.ObterSumariosDeAlta(dataIni);

            // An empty batch returns before configuration, parameters or tokens are loaded.
            if (sumarios.Count == 0)
            {
                _logger.LogInformation($"## Nenhum sumário de alta para processar. Data Inicial >= {dataIni}");
                return;
            }

            CfgDTO cfg = await _repositorioSumarioDeAlta.BuscarCfg();

            // Parameters for every uinCod are loaded once and filtered in memory per summary.
            List<ParametroIntegracaoDTO> listaPin = await _repositorioSumarioDeAlta.BuscarParametrosIntegracao();

            // Keyed by uinCod and local to this call, so each uinCod authenticates at most once
            // per run as long as authentication succeeds.
            Dictionary<int, string> tokensCache = new Dictionary<int, string>();

            foreach (SumarioDeAltaDTO sa in sumarios)
            {
                string idSistemaOrigem = "";
                string statusPerfilDocumento = "";
                string modalidadeAssistencial = "";
                string empCnes = "";
                string tipoAtendimento = "";
                string codProcedencia = "";
                string descProcedencia = "";
                string codTipoAltaAtendimento = "";
                string descTipoAltaAtendimento = "";

                int uinCod = 0;
                // A non-numeric or null CnvParmValor leaves uinCod at 0, so only parameter rows
                // with UinCod 0 can match; "12" selects rows with UinCod 12.
                if (Int32.TryParse(sa.CnvParmValor, out int retorno))
                {
                    uinCod = retorno;
                }

                // Keys are trimmed and compared ignoring case, so "oid " is found as "OID".
                // ToDictionary throws ArgumentException if two rows for the same uinCod share a
                // key under that comparison.
                var pinsPorUin = listaPin
                    .Where(p => p.UinCod == uinCod)
                    .ToDictionary(
                        p => p.PinConfig.Trim(),
                        p => p.PinValor,
                        StringComparer.OrdinalIgnoreCase 
                    );

                // A convênio without parameters only produces a warning; no error record is
                // written and the summary is skipped.
                if (pinsPorUin.Count == 0)
                {
                    _logger.LogWarning($"Não foram encontradas configurações para o convênio com cnv_parm = {sa.CnvParmValor}");
                    continue;
                }

                
                // Validation runs after the parameter check, so summaries without parameters are
                // never validated or logged as errors.
                bool valido = await validarCamposObrigatorios(sa);

                if (valido)
                {
                    // Missing keys yield "", so the OID and template version may be empty strings.
                    string oId = pinsPorUin.GetValueOrDefault("OID", "");
                    string versaoTemplate = pinsPorUin.GetValueOrDefault("SA_NAO_ESTRUTURADA", "");
                    // The template version may be "" when the key is absent; a null lookup result
                    // falls back to the literal identifier.
                    string idTemplateSA = await _repositorioSumarioDeAlta.BuscarIdTemplate(versaoTemplate) ?? "a51b8d01eac94f2f9d83f96fa80366a7"; //valor default a ser substituido pelo template effective

                    //Definir de-para de Alta
                    definirTipoDeAlta(sa.HspTpa, out codTipoAltaAtendimento, out descTipoAltaAtendimento);

                    //Buscar o CNES do Prestador (Grupo de Contas)

                    ParametroIntegracaoDTO pinEmp = listaPin.First(p => p.UinCod == uinCod);
                    // pinEmp is the first parameter row for this uinCod, which exists because
                    // pinsPorUin is not empty. Group code "999" takes the CNES from the summary
                    // row; any other code looks up the company, and a missing company or CNES
                    // gives "".
                    if (pinEmp.PinGccCod.Trim() == "999")
                    {
                        empCnes = sa.EmpCnes ?? "";
                    }
                    else
                    {
                        EmpresaDTO? emp = await _repositorioSumarioDeAlta.BuscarEmpresa(pinEmp.PinGccCod);
                        empCnes = emp?.EmpCnes ?? "";
                    }

                    // All three are assigned in both branches below before the payload is built.
                    DateTime? dataAtendimento;
                    DateTime? dataHoraFimAtendimento;
                    List<ProcedimentoEnvio>? procedimentosEnvio;

                    //Definir o início e o término do atendimento
                    if (sa.tipoBusca == "TRATAMENTO")
                    {
                        // Treatment origin id is patient and stay, e.g. hspPac 123 and hspNum 4
                        // give "123.4". Modality and care type stay "" on this path, and
                        // procedence uses HspProced directly, or "99" when null.
                        idSistemaOrigem = sa.hspPac.ToString() + "." + sa.hspNum.ToString();
                        statusPerfilDocumento = "final";
                        dataAtendimento = sa.HspDthra;
                        dataHoraFimAtendimento = sa.HspDthra;
                        //Definir a classe de procedência de acordo com a origem dos dados
                        codProcedencia = sa.HspProced != null ? sa.HspProced : "99";
                        // Any code outside 09–12 gets the default "absent" description.
                        descProcedencia = definirProcedenciaDescricao(codProcedencia);

                        //Buscar procedimentos de tratamento
                        List<ProcedimentoDTO> listProcedimentosDTO = await _repositorioSumarioDeAlta.ObterProcedimentosTam(sa.hspPac, sa.hspNum);

                        // A null CnvIndGuiaItem is treated as "N", so authorization numbers come
                        // from OsmCtleCnv.
                        procedimentosEnvio = await DeParaListProcedimentosEnvio(listProcedimentosDTO, empCnes, sa.CnvIndGuiaItem ?? "N");

                    }
                    else
                    {
                        //Buscar procedimentos de internação
                        idSistemaOrigem = sa.hspPac.ToString() + "." + sa.hspNum.ToString() + "." + sa.CthNum.ToString();
                        // Hospitalization ids add the account, e.g. "123.4.7". A null CthNum
                        // converts to "", giving "123.4.". Modality is mapped from HspModAss, and
                        // unknown codes give "".
                        modalidadeAssistencial = definirModalidadeAssistencial(sa.HspModAss);

                        // Only "INTERNACAO" yields a final document dated by HspDthra. Every other
                        // tipoBusca on this path is preliminary, dated by the account end, and an
                        // unmapped modality becomes "02" when CfgIndHomecare is "S", otherwise
                        // "04".
                        if (sa.tipoBusca == "INTERNACAO")
                        {
                            statusPerfilDocumento = "final";
                            dataAtendimento = sa.HspDthra;
                            dataHoraFimAtendimento = sa.HspDthra;
                        }
                        else
                        {
                            statusPerfilDocumento = "preliminary";
                            dataAtendimento = sa.CthDthrFim;
                            dataHoraFimAtendimento = sa.CthDthrFim;
                            if (modalidadeAssistencial == "")
                            {
                                if (cfg.CfgIndHomecare == "S")
                                {
                                    modalidadeAssistencial = "02";
                                }
                                else
                                {
                                    modalidadeAssistencial = "04";
                                }

                            }

                        }

                        // Care type mirrors the modality only on the hospitalization path.
                        tipoAtendimento = modalidadeAssistencial;


                        //Definir a classe de procedência de acordo com a origem dos dados
                        codProcedencia = definirProcedenciaCodigo(sa.HspProcedenciaAlta);
                        // Here the description comes from the translated code, unlike the
                        // treatment path, which passes the raw HspProced.
                        descProcedencia = definirProcedenciaDescricao(codProcedencia);

                        // A null account number is queried as 0.
                        List<ProcedimentoDTO> listProcedimentosDTO = await _repositorioSumarioDeAlta.ObterProcedimentosInternacao(sa.hspPac, sa.hspNum, sa.CthNum ?? 0);
                      

                        procedimentosEnvio = await DeParaListProcedimentosEnvio(listProcedimentosDTO, empCnes, sa.CnvIndGuiaItem ?? "N");

                    }

                    //Buscar texto da última evolução de alta
                    string? altaEvolucaoHtml = await _repositorioSumarioDeAlta.BuscarAltaEvolucao(sa.hspPac, sa.hspNum);
                    // A missing evolution becomes "" so the replacements below never see null.
                    string altaEvolucao = altaEvolucaoHtml ?? "";
                    // Each line-break character becomes one space, so "\r\n" turns into two
                    // spaces. The result is stored back on the summary and later read into
                    // ResumoEvolucaoClinica.
                    sa.HspRelAltaEvolucao = altaEvolucao.Replace("\n", " ").Replace("\r", " ");

                    //Buscar lista de alergias
                    List<AlergiaDTO> listAlergiasDTO = await _repositorioSumarioDeAlta.ObterAlergias(sa.hspPac, sa.hspNum);
                    // The allergy, diagnosis, care-plan and medication mappers are synchronous;
                    // only procedure mapping queries the repository again.
                    List<AlergiaEnvio> alergiasEnvio = DeParaListAlergiasEnvio(listAlergiasDTO);

                    //Buscar lista de Problemas/Diagnósticos
                    List<ProblemaDiagnosticoDTO> listProblemasDTO = await _repositorioSumarioDeAlta.ObterProblemasDiagnosticos(sa.hspPac, sa.hspNum);
                    // Diagnosis mapping needs the whole list, since TipoDiagnostico is computed
                    // from all rows.
                    List<CondicaoClinicaEnvio> condicoesClinicasEnvio = DeParaListCondicoesClinicasEnvio(listProblemasDTO);

                    // Buscar lista de Planos de Cuidados
                    List<PlanoCuidadoDTO> listPlanoCuidadoDTOs = await _repositorioSumarioDeAlta.ObterPlanoCuidados(sa.hspPac, sa.hspNum);
                    // Each care plan maps independently; unknown status codes become "unknown".
                    List<PlanoCuidadoEnvio> planosCuidadoEnvio = DeParaListPlanoCuidadosEnvio(listPlanoCuidadoDTOs);

                    // Buscar lista de medicamentos da prescrição
                    List<MedicamentoDTO> listMedicamentosDTOs = await _repositorioSumarioDeAlta.ObterMedicamentos(sa.hspPac, sa.hspNum);
                    // Medication mapping adds the treatment duration to the dosage text.
                    List<MedicamentoEnvio> medicamentosEnvio = DeParaListMedicamentosEnvio(listMedicamentosDTOs);

                    // Hospitalization type "U" maps to character "02" and anything else, null
                    // included, to "01". Null dates become default(DateTime). Timestamp uses local
                    // time, and Uuid1 is new on every send, so resending the same summary produces
                    // a different identifier.
                    SumarioDeAltaEnvio variablesItem = new SumarioDeAltaEnvio
                    {
                        CaraterAtendimento = sa.hspTipo == "U" ? "02" : "01", //U - Urgencia ou Emergência
                        CnesExecutor = empCnes ?? "",
                        CpfPaciente = sa.PacNumCpf,
                        DataAtendimento = dataAtendimento ?? default(DateTime),
                        DataHoraInicioAtendimento = sa.HspDthre,
                        DataHoraFimAtendimento = dataHoraFimAtendimento ?? default(DateTime),
                        DescricaoPerfilDocumento = "Sumário de Alta",
                        ProcedenciaAtendimento = codProcedencia,
                        DescricaoProcedenciaAtendimento = descProcedencia,
                        TipodeAltaAtendimento = codTipoAltaAtendimento,
                        DescricaoTipodeAltaAtendimento = descTipoAltaAtendimento,
                        IdAtendimentoSistemaOrigem = idSistemaOrigem,
                        ResumoEvolucaoClinica = sa.HspRelAltaEvolucao ?? "",
                        StatusResumoEvolucaoClinica = "completed",
                        StatusAtendimento = "finished",
                        Timestamp = System.DateTime.Now,
                        StatusPerfilDocumento = statusPerfilDocumento,
                        ModalidadeAssistencial = modalidadeAssistencial,
                        TipoAtendimento = tipoAtendimento,
                        TipoPerfilDocumento = "SA",
                        StatusPrescricao = "completed",
                        Procedimentos = procedimentosEnvio,
                        Alergias = alergiasEnvio,
                        CondicoesClinicas = condicoesClinicasEnvio,
                        Medicamentos = medicamentosEnvio,
                        PlanoCuidados = planosCuidadoEnvio,
                        TipoProfissionalExecutante = "DIS",
                        CpfProfissionalExecutante = sa.PsvCpf ?? "",
                        CboProfissionalExecutante = sa.EspCboTiss ?? "",
                        IdSistemaOrigem = "SMART.WORK.SA",
                        OidSistemaOrigem = oId,
                        Uuid1 = Guid.NewGuid().ToString(),
                        PacReg = sa.hspPac,
                        HspNum = sa.hspNum,
                        CthNum = sa.CthNum
                    };



                    // Wraps the variables in the bus envelope with callback sending disabled.
                    BarramentoEnvio bodyTemplate = new BarramentoEnvio
                    {
                        Variables = variablesItem,
                        SendToCallbackUrl = false,
                        CallbackUrl = "https://callback.example"
                    };



                    // Authentication receives the same parameter dictionary as the send, so
                    // credentials follow the summary's uinCod.
                    if (!tokensCache.TryGetValue(uinCod, out string? token))
                    {
                        token = _fhirService.Autenticar(pinsPorUin);
                        // On a null token the summary is skipped with a warning. Nothing is
                        // cached, so the next summary with the same uinCod tries to authenticate
                        // again.
                        if (token == null)
                        {
                            _logger.LogWarning("Autenticação FHIR falhou");
                            continue;
                        }
                        tokensCache[uinCod] = token;
                    }


                    // The send result is not inspected here; the summary counts as handled once
                    // the call returns.
                    await _fhirService.ExecutaTemplate(idTemplateSA, tokensCache[uinCod], bodyTemplate, pinsPorUin);

                }


            }



        }

        /// <summary>
        /// Maps procedure rows one by one. Each row triggers its own specialty query, so a list of
        /// N procedures costs N extra repository calls. The same CNES is applied to every
        /// procedure.
        /// </summary>
        private async Task<List<ProcedimentoEnvio>> DeParaListProcedimentosEnvio(List<ProcedimentoDTO> listProcedimentosDTO, string? empCnes, string guiaPorItem)
        {
            List<ProcedimentoEnvio> listaEnvio = new List<ProcedimentoEnvio>();
            foreach (ProcedimentoDTO dto in listProcedimentosDTO)
            {
                string descricaoProcedimento = "";
                string statusLaudo = "";
                string autorizacao = "";
                string especialidadeExecutante = "";

                // The description precedence is the convênio description, then the extended
                // description, then the plain name.
                if (dto.PreCnvDescr != null)
                {
                    descricaoProcedimento = dto.PreCnvDescr;
                }
                else if (dto.SmkDescExtendida != null)
                {
                    descricaoProcedimento = dto.SmkDescExtendida;
                }
                else
                {
                    descricaoProcedimento = dto.SmkNome;
                }

               
                // Report status codes map to FHIR-style statuses; null or unlisted codes become
                // "unknown".
                switch (dto.RclStat)
                {
                    case "X":
                        statusLaudo = "in-progress";
                        break;
                    case "A":
                        statusLaudo = "preparation";
                        break;
                    case "C":
                        statusLaudo = "stopped";
                        break;
                    case "L":
                        statusLaudo = "completed";
                        break;
                    default:
                        statusLaudo = "unknown";
                        break;
                }

                // Only "S" selects the per-item authorization; any other flag uses the order-level
                // one.
                if (guiaPorItem == "S")
                {
                    autorizacao = dto.SmmCtleCnv ?? "";
                }
                else
                {
                    autorizacao = dto.OsmCtleCnv ?? "";
                }


                List<EspecialidadeDTO> esps = await _repositorioSumarioDeAlta.ObterEspecialidadesMedicas(dto.PsvCod);
                // Prefers the specialty flagged "S". If that CBO is missing or empty, the first
                // specialty is used, e.g. [{N,"225125"},{S,""}] yields "225125". An empty list
                // leaves null, which becomes "" below.
                especialidadeExecutante = esps.FirstOrDefault(x => x.EsmDefault == "S")?.EspCboTiss3;
                if (especialidadeExecutante == null || String.Empty == especialidadeExecutante)
                {
                    especialidadeExecutante = esps.FirstOrDefault()?.EspCboTiss3;
                }


                // Description and authorization are trimmed; a missing execution date becomes
                // default(DateTime).
                listaEnvio.Add(new ProcedimentoEnvio
                {
                    TipoAutorizacao = "AUTH",
                    DescricaoProcedimento = descricaoProcedimento.Trim(),
                    NumeroAutorizacao = autorizacao.Trim(),
                    StatusLaudo = statusLaudo,
                    CodigoTuss = dto.SmmPreCcv ?? "",
                    DataExecucaoProcedimento = dto.RclDthr ?? default(DateTime),
                    CboProfissionalExecutante = especialidadeExecutante ?? "",
                    CpfProfissionalExecutante = dto.PsvCpf ?? "",
                    CnesExecutor = empCnes,
                });



            }



            return listaEnvio;

        }

        /// <summary>
        /// Translates allergy rows into FHIR-style status, verification, criticality and category
        /// values, one output per row.
        /// </summary>
        private List<AlergiaEnvio> DeParaListAlergiasEnvio(List<AlergiaDTO> listAlergiasDTO)
        {
            List<AlergiaEnvio> listaEnvio = new List<AlergiaEnvio>();

            foreach (AlergiaDTO dto in listAlergiasDTO)
            {
                string statusAlergiaFhir = "";
                string confirmacaoAlergiaFhir = "";
                string gravidadeAlergiaFhir = "";
                string categoriaSubstanciaFhir = "";
                string codigoAlergia = "";
                string descricaoAlergia = "";

                // Unlisted or null status codes default to "active", the same as "A".
                switch (dto.AppStatus)
                {
                    case "A":
                        statusAlergiaFhir = "active";
                        break;
                    case "S":
                        statusAlergiaFhir = "inactive";
                        break;
                    case "C":
                        statusAlergiaFhir = "resolved";
                        break;
                    default:
                        statusAlergiaFhir = "active";
                        break;
                }

                // Unlisted or null confirmation codes are sent as "entered-in-error", the same as
                // "E".
                switch (dto.AppConfirmacao)
                {
                    case "S":
                        confirmacaoAlergiaFhir = "unconfirmed";
                        break;
                    case "C":
                        confirmacaoAlergiaFhir = "confirmed";
                        break;
                    case "R":
                        confirmacaoAlergiaFhir = "refuted";
                        break;
                    case "E":
                        confirmacaoAlergiaFhir = "entered-in-error";
                        break;
                    default:
                        confirmacaoAlergiaFhir = "entered-in-error";
                        break;
                }

                // Unlisted or null severity codes are sent as "unable-to-assess", the same as "I".
                switch (dto.AppGravidade)
                {
                    case "L":
                        gravidadeAlergiaFhir = "low";
                        break;
                    case "G":
                        gravidadeAlergiaFhir = "high";
                        break;
                    case "I":
                        gravidadeAlergiaFhir = "unable-to-assess";
                        break;
                    default:
                        gravidadeAlergiaFhir = "unable-to-assess";
                        break;
                }

                // A CATMAT code marks the allergy as a medication and uses that code and active
                // principle. Otherwise category, code and description come from the row.
                if (dto.CadCatmatCod != null)
                {
                    //É medicamento
                    categoriaSubstanciaFhir = "medication";
                    codigoAlergia = dto.CadCatmatCod;
                    descricaoAlergia = dto.CadCatmatPrincAtv ?? "";
                } else
                {
                    categoriaSubstanciaFhir = dto.CategoriaSubstancia ?? "";
                    codigoAlergia = dto.CodAlergia;
                    descricaoAlergia = dto.DescAlergia ?? "";
                }

                // "vaccine" is folded into "medication" whichever branch supplied it.
                if (categoriaSubstanciaFhir == "vaccine")
                {
                    categoriaSubstanciaFhir = "medication";
                }

                listaEnvio.Add(new AlergiaEnvio
                {
                    StatusAlergia = statusAlergiaFhir,
                    ConfirmacaoAlergia = confirmacaoAlergiaFhir,
                    GravidadeAlergia = gravidadeAlergiaFhir,
                    CategoriaSubstanciaAlergia = categoriaSubstanciaFhir,
                    CodigoAlergia = codigoAlergia,
                    DescricaoAlergia = descricaoAlergia,
                    DataRegistroAlergia = dto.DataRegistroAlergia ?? default(DateTime)
                });
                

            }
            return listaEnvio;
        }

        /// <summary>
        /// Maps problem and diagnosis rows to clinical conditions, one per row, keeping list order.
        /// </summary>
        private List<CondicaoClinicaEnvio> DeParaListCondicoesClinicasEnvio(List<ProblemaDiagnosticoDTO> listProblemasDTO)
        {
            List<CondicaoClinicaEnvio> listaEnvio = new List<CondicaoClinicaEnvio>();

            foreach (ProblemaDiagnosticoDTO dto in listProblemasDTO)
            {
                // Starts from the raw code, or "unknown" when null. A, P, M and N become "active"
                // and R becomes "resolved". Any other code passes through unchanged, so "X" is
                // sent as "X".
                string statusCondicaoFhir = dto.PdgStat ?? "unknown";
                string tipoDiagnosticoPrincipal;
                int tipoDiagnostico;
                switch (dto.PdgStat)
                {
                    case "A":
                    case "P":
                    case "M":
                    case "N":
                         statusCondicaoFhir = "active";
                        break;
                    case "R":
                        statusCondicaoFhir = "resolved";
                        break;
                }

                tipoDiagnosticoPrincipal = "";
                // Only principal rows get a principal type. INT→AD, RAL→DD, PDG→CC, otherwise the
                // row's period value; status "P" then overrides any of these with "CM".
                // Non-principal rows send "".
                if (dto.PdgPrincipal == "S")
                {
                    switch (dto.PdgProced)
                    {
                        case "INT":
                            tipoDiagnosticoPrincipal = "AD";
                            break;
                        case "RAL":
                            tipoDiagnosticoPrincipal = "DD";
                            break;
                        case "PDG":
                            tipoDiagnosticoPrincipal = "CC";
                            break;
                        default:
                            tipoDiagnosticoPrincipal = dto.PdgDiagPeriodo;
                            break;
                    }

                    if (dto.PdgStat == "P")
                    {
                        tipoDiagnosticoPrincipal = "CM";
                    }

                }

                // Counts rows in the whole list with status A, M or P, so every entry gets the
                // same value. Statuses [A,R] give 1, and both become "encounter diagnosis"; [A,P]
                // give 2, and both become "problem list item".
                tipoDiagnostico = listProblemasDTO.Count(p => p.PdgStat == "A" || p.PdgStat == "M" || p.PdgStat == "P");

                // The CID code is trimmed and backslashes in the name become spaces; a null name
                // gives "".
                listaEnvio.Add(new CondicaoClinicaEnvio
                {
                    CodigoDiagnosticoCID = dto.CidCod.Trim(),
                    DataRegistroDiagnostico = dto.PdgDthrReg ?? default(DateTime),
                    DescricaoDiagnosticoCID = dto.CidNome?.Replace("\\", " ") ?? "",
                    StatusDiagnostico = statusCondicaoFhir,
                    TipoDiagnostico = tipoDiagnostico == 1 ? "encounter diagnosis" : "problem list item",
                    TipoDiagnosticoPrincipal = tipoDiagnosticoPrincipal
                });

            }
            return listaEnvio;
        }

        /// <summary>
        /// Maps care-plan rows: A active, N revoked, R completed, anything else unknown. A missing
        /// type defaults to "option".
        /// </summary>
        private List<PlanoCuidadoEnvio> DeParaListPlanoCuidadosEnvio(List<PlanoCuidadoDTO> listPlanoCuidadoDTOs)
        {
            List<PlanoCuidadoEnvio> listaEnvio = new List<PlanoCuidadoEnvio>();

            foreach (PlanoCuidadoDTO dto in listPlanoCuidadoDTOs)
            {
                string statusPlanoC = "unknown";
                switch (dto.DpdCondutaStatus)
                {
                    case "A":
                        statusPlanoC = "active";
                        break;
                    case "N":
                        statusPlanoC = "revoked";
                        break;
                    case "R":
                        statusPlanoC = "completed";
                        break;
                    default:
                        statusPlanoC = "unknown";
                        break;
                }
                
                listaEnvio.Add(new PlanoCuidadoEnvio
                {
                    StatusPlanoCuidados = statusPlanoC,
                    TextoPlanoCuidados = dto.DpdDescr ?? "",
                    TipoPlanoCuidados = dto.DpdTipoConsRes ?? "option"
                });

            }
            return listaEnvio;
        }

        /// <summary>
        /// Maps prescription rows to medication entries, with a composite prescription id of
        /// patient, stay and prescription number.
        /// </summary>
        private List<MedicamentoEnvio> DeParaListMedicamentosEnvio(List<MedicamentoDTO> listMedicamentosDTOs)
        {
            List<MedicamentoEnvio> listaEnvio = new List<MedicamentoEnvio>();

            foreach (MedicamentoDTO dto in listMedicamentosDTOs)
            {
                string tipoPrescricao = "unknown";
                // Only "M" yields "order". Every other code, null included, falls to
                // "filler-order", so the initial "unknown" is always replaced.
                switch (dto.PscTip)
                {
                    case "B":
                    case "C":
                    case "N":
                    case "O":
                        tipoPrescricao = "filler-order";
                        break;
                    case "M":
                        tipoPrescricao = "order";
                        break;
                    case "A":
                    case "D":
                    case "E":
                    case "P":
                    case "Q":
                    case "X":
                    default:
                        tipoPrescricao = "filler-order";
                        break;
                }
                // Line breaks in the prescription text become spaces, as in the evolution text.
                string posologiaPresc = dto.PscTxt.Replace("\n", " ").Replace("\r", " ");

                // A positive duration appends the day count, e.g. 7 gives "… Por 7 dias.". A null
                // unit code becomes 0, and the id joins patient, stay and number, e.g. "123.4.9".
                listaEnvio.Add(new MedicamentoEnvio
                {
                    CodigoCatmat = dto.CadCatmatCod ?? "",
                    DescricaoMedicamentoCatmat = dto.CadCatmatPrincAtv + ", " + dto.CadCatmatFormFarm,
                    DataPrescricao = dto.PscDhIni,
                    PosologiaPrescricao = posologiaPresc + (dto.PscDurTrat > 0 ? $" Por {dto.PscDurTrat} dias." : ""),
                    CodigoUnidadeMedidaPrescricao = dto.UndMedRndsCod ?? default(int),
                    DescricaoUnidadeMedidaPrescricao = dto.UndMedRndsNome ?? "",
                    ViaPrescricao = dto.BviViaRndsCod ?? "",
                    DescricaoViaPrescricao = dto.ViaRndsDescricao ?? "",
                    CrmMedicoAssinante1Prescricao = dto.PsvCrm.ToString(),
                    CpfMedicoAssinante1Prescricao = dto.PsvCpf ?? "",
                    NomeMedicoAssinante1Prescricao = dto.PsvNome.Trim() ?? "",
                    CodigoMedicoAssinante1Prescricao = dto.PscMed.ToString(),
                    StatusPrescricao = "completed", //"onHold" - significa pendente 
                    TipoPrescricao = tipoPrescricao ?? "",
                    IdPrescricao = dto.PscPac.ToString() + "." + dto.PscHsp.ToString() + "." + dto.PscNum.ToString()
                });

            }
            return listaEnvio;
        }



        /// <summary>
        /// Unlisted or null codes return "". On the preliminary hospitalization path that empty
        /// result triggers the homecare-based default.
        /// </summary>
        private string definirModalidadeAssistencial(string hspModalidade)
        {
            string modalidadeAssistencial = "";
            switch (hspModalidade)
            {
                case "A":
                    modalidadeAssistencial = "09"; //Nao frequencia
                    break;
                case "B":
                    modalidadeAssistencial = "01"; //Ambulatorial eletivo
                    break;
                case "E":
                    modalidadeAssistencial = "07"; //Exame imagem/Lab sem frequencia
                    break;
                case "D":
                    modalidadeAssistencial = "02"; //Internacao Domiciliar
                    break;
                case "P":
                    modalidadeAssistencial = "05"; //Atendimento psiquiatrico
                    break;
                case "U":
                    modalidadeAssistencial = "06"; //Urgencia/Emergencia Ambulatorial
                    break;
                case "3":
                    modalidadeAssistencial = "03"; //Baixa Complexidade (cuidados paliativos)
                    break;
                case "4":
                    modalidadeAssistencial = "04"; //Alta Complexidade (assistencia domiciliar terapeutica)
                    break;
                case "8":
                    modalidadeAssistencial = "08"; //Remoção entre unidades
                    break;
                default:
                    modalidadeAssistencial = "";
                    break;
            }
            return modalidadeAssistencial;
        }

        /// <summary>
        /// Both outputs are always set. Any code not listed, null included, gives "99" with the "no
        /// record" description.
        /// </summary>
        private void definirTipoDeAlta(string hspTpa, out string codTipoAlta, out string descTipoAlta)
        {
            codTipoAlta = "99";
            descTipoAlta = "Sem registro no modelo de informação de origem";
            switch (hspTpa)
            {
                case "M":
                    codTipoAlta = "01";
                    descTipoAlta = "Alta clínica";
                    break;
                case "P":
                    codTipoAlta = "02";
                    descTipoAlta = "Alta Voluntária";
                    break;
                case "R":
                    codTipoAlta = "03";
                    descTipoAlta = "Encaminhamento";
                    break;
                case "E":
                    codTipoAlta = "04";
                    descTipoAlta = "Evasão";
                    break;
                case "A":
                    codTipoAlta = "05";
                    descTipoAlta = "Ordem Judicial";
                    break;
                case "O":
                    codTipoAlta = "06";
                    descTipoAlta = "Óbito";
                    break;
                case "N":
                    codTipoAlta = "07";
                    descTipoAlta = "Permanência";
                    break;
                case "V":
                    codTipoAlta = "08";
                    descTipoAlta = "Retorno";
                    break;
                case "T":
                    codTipoAlta = "09";
                    descTipoAlta = "Transferência";
                    break;
                default:
                    codTipoAlta = "99";
                    descTipoAlta = "Sem registro no modelo de informação de origem";
                    break;
            }

        }

        /// <summary>
        /// Only E, O, R and F map to 09–12; everything else, null included, gives "99".
        /// </summary>
        private string definirProcedenciaCodigo(string HspProcedenciaAlta)
        {

            string codProcedencia;
           
            switch (HspProcedenciaAlta)
            {

                case "E":
                    codProcedencia = "09";
                    break;
                case "O":
                    codProcedencia = "10";
                    break;
                case "R":
                    codProcedencia = "11";
                    break;
                case "F":
                    codProcedencia = "12";
                    break;
                default:
                    codProcedencia = "99";
                    break;
            }

            return codProcedencia;

        }

        /// <summary>
        /// Describes a procedence code. It expects the 09–12 codes produced by
        /// definirProcedenciaCodigo, and any other value gets the "absent" description.
        /// </summary>
        private string definirProcedenciaDescricao(string codProcedencia)
        {

            string descProcedencia;

            switch (codProcedencia)
            {

                case "09":
                    descProcedencia = "Demanda espontânea";
                    break;
                case "10":
                    descProcedencia = "Ordem judical";
                    break;
                case "11":
                    descProcedencia = "Retorno";
                    break;
                case "12":
                    descProcedencia = "Demanda referenciada";
                    break;
                default:
                    descProcedencia = "Informação ausente no modelo de origem";
                    break;
            }

            return descProcedencia;

        }


    }
}
