using System.IO;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void M1_FirstStartCopiesBuiltInStagesAndWritesDefaults()
    {
        string shown = Run("show");

        Assert.True(Directory.Exists(Path.Combine(Data, "YourStages")));
        Assert.True(Directory.Exists(Path.Combine(Data, "ImportedStages")));
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(Data, "DefaultStages"), "*.muros", SearchOption.AllDirectories));
        Assert.Contains("\"difficultyIndex\":2", DataFile("difficulty.murus"));
        Assert.Contains("\"unlockedPlayerSkins\":[0]", DataFile("account.murus"));
        Assert.Contains("MenuScene", shown);
    }
}
