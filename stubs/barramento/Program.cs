// Stand-in do barramento de integração que executa o template FHIR do sumário de alta.
// Não é o barramento real: autentica com o usuário e a senha das configurações (Barramento:Usuario, Barramento:Senha),
// confere os campos de "variables" que um documento FHIR exige e responde no formato ipes_response.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
WebApplication app = builder.Build();
ConcurrentDictionary<string, bool> tokens = new ConcurrentDictionary<string, bool>();

app.MapPost("/auth", (JsonObject credenciais) =>
{
    if ((string)credenciais["username"] != app.Configuration["Barramento:Usuario"] || (string)credenciais["password"] != app.Configuration["Barramento:Senha"])
    {
        return Results.Unauthorized();
    }
    string token = Guid.NewGuid().ToString("N");
    tokens[token] = true;
    return Results.Json(new { access_token = token });
});

app.MapPost("/template/{id}", (string id, HttpRequest requisicao, JsonObject corpo) =>
{
    string autorizacao = requisicao.Headers.Authorization.ToString();
    if (!autorizacao.StartsWith("Bearer ") || !tokens.ContainsKey(autorizacao["Bearer ".Length..]))
    {
        return Results.Json(new { ipes_response = new { success = false, status_code = 401, error = "Token inválido ou ausente" } }, statusCode: 401);
    }

    JsonObject variaveis = corpo["variables"] as JsonObject ?? new JsonObject();
    string Campo(string nome) => variaveis[nome] is JsonValue valor && valor.GetValueKind() == JsonValueKind.String ? (string)valor : "";
    List<(string Campo, string Diagnostico)> problemas = new List<(string, string)>();
    void Conferir(string nome, bool valido, string diagnostico)
    {
        if (!valido)
        {
            problemas.Add((nome, diagnostico));
        }
    }
    Conferir("cpfPaciente", Regex.IsMatch(Campo("cpfPaciente"), @"^\d{11}$"), "CPF do paciente ausente ou inválido");
    Conferir("cnesExecutor", Campo("cnesExecutor") != "", "CNES do executor ausente");
    Conferir("cboProfissionalExecutante", Campo("cboProfissionalExecutante") != "", "CBO do profissional executante ausente");
    Conferir("oidSistemaOrigem", Campo("oidSistemaOrigem") != "", "OID do sistema de origem ausente");
    Conferir("idAtendimentoSistemaOrigem", Campo("idAtendimentoSistemaOrigem") != "", "Id do atendimento no sistema de origem ausente");
    Conferir("dataHoraInicioAtendimento", DateTime.TryParse(Campo("dataHoraInicioAtendimento"), out _), "Data e hora de início do atendimento ausente ou inválida");

    int Quantos(string lista) => (variaveis[lista] as JsonArray)?.Count ?? 0;
    Console.WriteLine($"template {id} atendimento {Campo("idAtendimentoSistemaOrigem")}: {Quantos("procedimentos")} procedimentos, {Quantos("alergias")} alergias, " +
        $"{Quantos("condicoesClinicas")} condicoesClinicas, {Quantos("medicamentos")} medicamentos, {Quantos("planoCuidados")} planoCuidados -> " +
        (problemas.Count == 0 ? "aceito" : "recusado: " + string.Join("; ", problemas.Select(p => p.Diagnostico))));

    if (problemas.Count > 0)
    {
        return Results.Json(new { ipes_response = new { success = false, status_code = 422, data = new { resourceType = "OperationOutcome", issue = problemas.Select(p => new { severity = "error", code = "invalid", diagnostics = p.Diagnostico, expression = new[] { p.Campo } }) } } }, statusCode: 422);
    }
    return Results.Json(new { ipes_response = new { success = true, status_code = 201, data = new { resourceType = "Bundle" } } }, statusCode: 201);
});

app.Run();
