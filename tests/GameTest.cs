using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example host in-process on a fresh data folder and runs its commands, keeping what
// the host printed (Output) and what the game logged, exceptions included (Log).
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected string Output => output.ToString();
    protected string Log => log.ToString();
    Host host;
    readonly StringWriter output = new StringWriter(), log = new StringWriter();
    readonly TextWriter oldOut = Console.Out, oldError = Console.Error;
    readonly TextReader oldIn = Console.In;

    protected GameTest()
    {
        Console.SetOut(output);
        Console.SetError(log);
    }

    protected void Start(bool cup = false)
    {
        host = Host.Start(Data, cup);
    }

    // Runs the commands, one a line; returns what they printed. Lines a command reads itself
    // (the folder picker) come from the same text.
    protected string Run(string commands)
    {
        if (host == null) Start();
        int from = output.GetStringBuilder().Length;
        var input = new StringReader(commands);
        Console.SetIn(input);
        host.Run(input);
        return output.ToString().Substring(from);
    }

    protected string DataFile(string path) => File.ReadAllText(Path.Combine(Data, path));

    // Changes keys of a saved JSON file, as the game would on finishing a level or stage.
    protected void Edit(string file, params (string key, JsonNode value)[] set)
    {
        var j = JsonNode.Parse(DataFile(file));
        foreach (var (k, v) in set) j[k] = v;
        File.WriteAllText(Path.Combine(Data, file), j.ToJsonString());
    }

    public void Dispose()
    {
        Console.SetOut(oldOut);
        Console.SetError(oldError);
        Console.SetIn(oldIn);
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Assert.DoesNotContain("Exception", Log);
    }
}
