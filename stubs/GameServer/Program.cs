// Stand-in of the game's server (not the real one): deals scratch cards at random, computes their
// winning from the symbols dealt, and prints the game's log entries.
// Start: dotnet run --project stubs/GameServer --urls http://127.0.0.1:5080
using System.Text.Json.Nodes;

int[] revenues = { 1, 2, 5, 10, 20 };
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
WebApplication app = builder.Build();

// Card "1": five rows of two symbols 0..10, each with a revenue; a row whose two symbols match wins it.
// Card "4": nine symbols 1..16 and a revenue, won when a symbol stands three times or more.
app.MapPost("/api/games/", (JsonObject request) =>
{
    string type = (string)request["lottery_type"];
    if (type == "1")
    {
        JsonObject card = new JsonObject();
        int winning = 0;
        for (int row = 1; row <= 5; row++)
        {
            int[] data = { Random.Shared.Next(0, 11), Random.Shared.Next(0, 11) };
            int revenue = revenues[Random.Shared.Next(revenues.Length)];
            winning += data[0] == data[1] ? revenue : 0;
            card["row" + row] = new JsonObject { ["data"] = new JsonArray(data[0], data[1]), ["revenue"] = revenue };
        }
        card["winning"] = winning;
        return Results.Json(card);
    }
    if (type == "4")
    {
        int[] data = Enumerable.Range(0, 9).Select(_ => Random.Shared.Next(1, 17)).ToArray();
        int revenue = revenues[Random.Shared.Next(revenues.Length)];
        int winning = data.GroupBy(symbol => symbol).Any(g => g.Count() >= 3) ? revenue : 0;
        return Results.Json(new { data, revenue, winning });
    }
    return Results.BadRequest("unknown lottery_type " + type);
});

app.MapPost("/api/log/", (JsonObject entry) =>
{
    Console.WriteLine("log: uid " + entry["uid"] + ", action " + entry["action"] + ", credit " + entry["credit"]);
    return Results.Ok();
});

app.Run();
