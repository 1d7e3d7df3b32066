/*
 * Shape that System.Text.Json reads a response into. ipes_response holds data (a list of issues
 * and a resource type), an error, a status code and a success flag. The nullable members let
 * absent fields deserialize as null.
 */
using System.Text.Json.Serialization;

namespace worker_sa.Modelo
{
    public class BarramentoRetorno
    {
        [JsonPropertyName("ipes_response")]
        public IpesResponse IpesResponse { get; set; }
    }

    public class IpesResponse
    {
        [JsonPropertyName("data")]
        public Data? Data { get; set; }

        /// <summary>
        /// Because this is typed as object, any JSON value fits here, and System.Text.Json fills it
        /// with a JsonElement.
        /// </summary>
        [JsonPropertyName("error")]
        public object Error { get; set; }

        [JsonPropertyName("status_code")]
        public int? StatusCode { get; set; }

        [JsonPropertyName("success")]
        public bool? Success { get; set; }
    }

    public class Data
    {
        [JsonPropertyName("issue")]
        public List<Issue>? Issue { get; set; }

        [JsonPropertyName("resourceType")]
        public string? ResourceType { get; set; }
    }

    public class Issue
    {
        [JsonPropertyName("code")]
        public string Code { get; set; }

        [JsonPropertyName("diagnostics")]
        public string Diagnostics { get; set; }

        [JsonPropertyName("expression")]
        public List<string> Expression { get; set; }

        [JsonPropertyName("severity")]
        public string? Severity { get; set; }
    }
}
