namespace worker_sa.Interface
{
    /// <summary>
    /// Representa um serviço responsável pelos loggins do plan serv
    /// </summary>
    public interface ILogResFenretixService
    {
        /// <summary>
        /// Grava a log do resultado de enviar para o plano servidor
        /// </summary>
        /// <param name="idNwaEnvio">O id do envio</param>
        /// <param name="idNwaRetorno">O id do retorno</param>
        /// <param name="hspPac">O paciente a solicitar</param>
        /// <param name="hspNum">O número a solicitar</param>
        /// <param name="cthNum">O cth a solicitar</param>
        /// <param name="status">O status do retorno</param>
        /// <param name="statusCode">O codigo de status do retorno</param>
        /// <param name="error">A mensagem de erro caso tenha ocorrido</param>
        Task GerarLogResFenretix(int idNwaEnvio, int idNwaRetorno, int hspPac, short hspNum, int? cthNum, string status, int statusCode, string error);

        /// <summary>
        /// Gera idNwa de acordo com o modelo estabelecido
        /// </summary>
        /// <param name="descricao">A descrição do id</param>
        /// <param name="conteudo">O conteúdo do id</param>
        /// <returns>O id do que foi gerado</returns>
        Task<int> GerarNwa(string descricao, string conteudo);

        /// <summary>
        /// Gera o próximo ID com tipo e serie
        /// </summary>
        /// <param name="cntTipo">O tipo que será criado o id</param>
        /// <param name="cntSerie">A serie que será utilizada</param>
        /// <returns>O proximo id gerado</returns>
        Task<int> GerarProximoId(string cntTipo, int cntSerie);
    }
}
