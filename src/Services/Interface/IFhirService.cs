using worker_sa.Modelo;

namespace worker_resultado.Interface
{
    /// <summary>
    /// Representa um serviço responsável pela execução de serviço Fhir
    /// </summary>
    public interface IFhirService
    {
        /// <summary>
        /// Autentica um usuario caso a autenticação esteja habilitada nos parâmetros
        /// </summary>
        /// <param name="parametros">Os parâmetros do barramento</param>
        /// <returns>O token de autenticação do fhir</returns>
        string Autenticar(Dictionary<string, string> parametros);

        /// <summary>
        /// Executa o template Fhir do plano servidor em determinado destinatário
        /// </summary>
        /// <param name="idTemplate">O id do template</param>
        /// <param name="accessToken">O token de autenticação</param>
        /// <param name="barramentoEnvio">O barramento de envio do plano servidor</param>
        /// <param name="parametros">Um dicionário de parametros chave e valor para sustituir no corpo do template</param>
        Task ExecutaTemplate(string idTemplate, string accessToken, BarramentoEnvio barramentoEnvio, Dictionary<string, string> parametros);
    }
}
