/*
 * JSON envelope that wraps a SumarioDeAltaEnvio under "variables", together with a callback flag
 * and an optional callback URL.
 */
using System.Text.Json.Serialization;

namespace worker_sa.Modelo
{
    public class BarramentoEnvio
    {
        [JsonPropertyName("variables")]
        public SumarioDeAltaEnvio Variables { get; set; }

        [JsonPropertyName("sendToCallbackUrl")]
        public bool SendToCallbackUrl { get; set; }

        [JsonPropertyName("callbackUrl")]
        public string? CallbackUrl { get; set; }
    }
}
