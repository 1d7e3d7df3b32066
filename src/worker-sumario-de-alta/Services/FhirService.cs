/*
 * Sends a discharge summary to the integration bus over HTTP and records each attempt. Autenticar
 * can get a bearer token by posting the credentials held in the parameter dictionary.
 * ExecutaTemplate then serializes the payload, replaces {{KEY}} placeholders with parameter values
 * and posts it to the template's URL. Each call of ExecutaTemplate writes two NWA records, one for
 * the body sent and one for the reply, and then one log row through ILogResFenretixService that
 * links them with a status of S or R, a status code and an error text. Autenticar returns "" when
 * authentication is off and null when it fails, so callers can tell the two cases apart.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using worker_resultado.Interface;
using worker_sa.Interface;
using worker_sa.Modelo;

namespace worker_sa.Services
{
    public class FhirService : IFhirService
    {
        private readonly HttpClient _httpClient;
        private readonly ILogResFenretixService _logResFenretix;
        private readonly ILogger<FhirService> _logger;

        public FhirService(HttpClient httpClient, ILogResFenretixService logResFenretix, ILogger<FhirService> logger)
        {
            _httpClient = httpClient;
            _logResFenretix = logResFenretix;
            _logger = logger;
        }

        public string Autenticar(Dictionary<string, string> parametros)
        {
            // Authentication is on only when AUTENTICACAO is exactly "S". A missing key or any
            // other value returns "", and ExecutaTemplate then sends no Authorization header.
            if (parametros.GetValueOrDefault("AUTENTICACAO", "") != "S")
            {
                return "";
            }

            try
            {
                // Missing USUARIO or SENHA keys are sent as empty strings. With the sample
                // database the body is {"username":"smart","password":"smart"}.
                string credenciais = JsonSerializer.Serialize(new Dictionary<string, string>
                {
                    ["username"] = parametros.GetValueOrDefault("USUARIO", ""),
                    ["password"] = parametros.GetValueOrDefault("SENHA", "")
                });
                HttpRequestMessage requisicao = new HttpRequestMessage(HttpMethod.Post, parametros.GetValueOrDefault("URL_AUTENTICACAO", ""))
                {
                    Content = new StringContent(credenciais, Encoding.UTF8, "application/json")
                };
                using HttpResponseMessage resposta = _httpClient.Send(requisicao);
                // The body is read before the status check so that a refusal can be logged
                // together with its text.
                string retorno = new StreamReader(resposta.Content.ReadAsStream()).ReadToEnd();

                if (!resposta.IsSuccessStatusCode)
                {
                    _logger.LogWarning($"Autenticação no barramento recusada: {(int)resposta.StatusCode} {retorno}");
                    return null;
                }

                using JsonDocument token = JsonDocument.Parse(retorno);
                // A reply that is not JSON or has no access_token throws here, and the catch below
                // turns that into null.
                return token.RootElement.GetProperty("access_token").GetString();
            }
            catch (Exception e)
            {
                _logger.LogError($"Erro ao autenticar no barramento: {e.Message}");
                return null;
            }
        }

        public async Task ExecutaTemplate(string idTemplate, string accessToken, BarramentoEnvio barramentoEnvio, Dictionary<string, string> parametros)
        {
            string corpo = JsonSerializer.Serialize(barramentoEnvio);
            foreach (KeyValuePair<string, string> parametro in parametros)
            {
                // The replacement works on the serialized JSON text, for every key in the
                // dictionary. For example, "Enviado por {{USUARIO}}" with USUARIO=smart is sent as
                // "Enviado por smart".
                corpo = corpo.Replace("{{" + parametro.Key + "}}", parametro.Value);
            }

            SumarioDeAltaEnvio sumario = barramentoEnvio.Variables;
            // The request NWA is written before sending, so the body is kept even when the send
            // throws.
            int idNwaEnvio = await _logResFenretix.GerarNwa("Envio do sumário de alta " + sumario.IdAtendimentoSistemaOrigem, corpo);

            // These defaults stay in place when an exception happens before any response: status
            // R, code 0.
            string status = "R";
            int statusCode = 0;
            string erro;
            string retorno = null;
            try
            {
                HttpRequestMessage requisicao = new HttpRequestMessage(HttpMethod.Post, parametros.GetValueOrDefault("URL_BARRAMENTO", "").TrimEnd('/') + "/" + idTemplate)
                {
                    Content = new StringContent(corpo, Encoding.UTF8, "application/json")
                };
                if (!string.IsNullOrEmpty(accessToken))
                {
                    requisicao.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }

                using HttpResponseMessage resposta = await _httpClient.SendAsync(requisicao);
                retorno = await resposta.Content.ReadAsStringAsync();
                statusCode = (int)resposta.StatusCode;

                // The bus's ipes_response decides the outcome over the HTTP status. A success of
                // true gives S and anything else gives R, and its status_code replaces the HTTP
                // code when present. A body that is not JSON throws here, after statusCode already
                // holds the HTTP code.
                IpesResponse ipes = JsonSerializer.Deserialize<BarramentoRetorno>(retorno)?.IpesResponse;
                status = ipes?.Success == true ? "S" : "R";
                statusCode = ipes?.StatusCode ?? statusCode;
                // The error is the ipes error when present, otherwise the issue diagnostics joined
                // by "; ", otherwise "". For example, a 422 reply with the issue "CPF do paciente
                // ausente" gives R, 422 and "CPF do paciente ausente", while a 201 reply gives S,
                // 201 and "".
                erro = ipes?.Error?.ToString() ?? string.Join("; ", ipes?.Data?.Issue?.Select(i => i.Diagnostics) ?? []);
            }
            catch (Exception e)
            {
                _logger.LogError($"Erro ao enviar o sumário de alta {sumario.IdAtendimentoSistemaOrigem} ao barramento: {e.Message}");
                erro = e.Message;
                // A body that was already read is kept as the reply. When the failure came before
                // any body, the exception message is stored in its place, for example "Conexão
                // recusada".
                retorno ??= e.Message;
            }

            _logger.LogInformation($"Sumário de alta {sumario.IdAtendimentoSistemaOrigem} enviado: status {status} {statusCode} {erro}");

            int idNwaRetorno = await _logResFenretix.GerarNwa("Retorno do sumário de alta " + sumario.IdAtendimentoSistemaOrigem, retorno);
            // The id of the request NWA and the id of the reply NWA go into one log row, keyed by
            // PacReg, HspNum and CthNum.
            await _logResFenretix.GerarLogResFenretix(idNwaEnvio, idNwaRetorno, sumario.PacReg, sumario.HspNum, sumario.CthNum, status, statusCode, erro);
        }
    }
}
