using worker_sa.DTOs;

namespace worker_sa.Interface
{
    /// <summary>
    /// Representa uma interface de repositorio do ISumarioDeAltaRepository
    /// </summary>
    public interface ISumarioDeAltaRepository
    {
        /// <summary>
        /// Busca a anotação do tipo alta e evolução do paciente
        /// </summary>
        /// <param name="hspPac">O paciente a ser consultado</param>
        /// <param name="hspNum">O numero da internação</param>
        /// <returns>A anotação de alta e evolução</returns>
        Task<string> BuscarAltaEvolucao(int hspPac, short hspNum);

        /// <summary>
        /// Obtem os dados do sumário da alta a partir de uma data inicial
        /// </summary>
        /// <param name="dataIni">A data inicial</param>
        /// <returns>Uma lista de sumários de alta</returns>
        Task<List<SumarioDeAltaDTO>> ObterSumariosDeAlta(DateTime dataIni);

        /// <summary>
        /// Obtém os procedimentos de uma internação
        /// </summary>
        /// <param name="cthPac">O paciente de cth</param>
        /// <param name="cthHsp">O número da hospitalar de cth</param>
        /// <param name="cthNum">O cth de uma internação</param>
        /// <returns>Uma lista de DTOs emplocada do retorno do procedimento de uma internação</returns>
        Task<List<ProcedimentoDTO>> ObterProcedimentosInternacao(int cthPac, short cthHsp, int cthNum);

        /// <summary>
        /// Obtém os procedimentos do tam
        /// </summary>
        /// <param name="hspPac">O id do paciente</param>
        /// <param name="hspNum">O numero da internação</param>
        /// <returns>Uma lista de DTOs com os procedimentos</returns>
        Task<List<ProcedimentoDTO>> ObterProcedimentosTam(int hspPac, short hspNum);

        /// <summary>
        /// Obtém as alergias de um paciente
        /// </summary>
        /// <param name="hspPac">O id do paciente</param>
        /// <param name="hspNum">O número da internação</param>
        /// <returns>Uma lista de DTOs com as informações do paciente</returns>
        Task<List<AlergiaDTO>> ObterAlergias(int hspPac, short hspNum);

        /// <summary>
        /// Obtém os problemas diagnósticos de um paciente
        /// </summary>
        /// <param name="hspPac">O id do paciente</param>
        /// <param name="hspNum">O número da internação</param>
        /// <returns>Uma lista DTOs com as informações do paciente</returns>
        Task<List<ProblemaDiagnosticoDTO>> ObterProblemasDiagnosticos(int hspPac, short hspNum);

        /// <summary>
        /// Obtém os plano de cuidados de um paciente
        /// </summary>
        /// <param name="hspPac">O id do paciente</param>
        /// <param name="hspNum">O número da internação</param>
        /// <returns>Uma lista de DTOs com as informações do paciente</returns>
        Task<List<PlanoCuidadoDTO>> ObterPlanoCuidados(int hspPac, short hspNum);

        /// <summary>
        /// Obtém os medicamentos de um paciente
        /// </summary>
        /// <param name="hspPac">O paciente a ser buscado</param>
        /// <param name="hspNum">O número da internação</param>
        /// <returns>Uma lista emplocada de medicamentos</returns>
        Task<List<MedicamentoDTO>> ObterMedicamentos(int hspPac, short hspNum);

        /// <summary>
        /// Busca os parâmetros de integração
        /// </summary>
        /// <returns>Uma lista de DTOs com os parâmetros de integração</returns>
        Task<List<ParametroIntegracaoDTO>> BuscarParametrosIntegracao();

        /// <summary>
        /// Busca o id do template
        /// </summary>
        /// <param name="versao">A versão utilizada</param>
        /// <returns>O id do template</returns>
        Task<string> BuscarIdTemplate(string versao);

        /// <summary>
        /// Busca as configurações cfg
        /// </summary>
        /// <returns>Uma configuração cfg</returns>
        Task<CfgDTO> BuscarCfg();

        /// <summary>
        /// Busca uma empresa a partir de uma gccCod
        /// </summary>
        /// <param name="gccCod">O gcc a ser utilizado</param>
        /// <returns>Uma empresa de um dado gcc cod</returns>
        Task<EmpresaDTO> BuscarEmpresa(string gccCod);

        /// <summary>
        /// Busca a data inicial de busca
        /// </summary>
        /// <returns>A data inicial de busca</returns>
        Task<DateTime> BuscarDataInicial();

        /// <summary>
        /// Busca o intervalo de processamento da query
        /// </summary>
        /// <returns>O intervalo de processamento</returns>
        Task<double> BuscarIntervaloProcessamento();

        Task<List<EspecialidadeDTO>> ObterEspecialidadesMedicas(int psvCod);
    }
}
