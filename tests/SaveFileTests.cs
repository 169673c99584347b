/*
 * Checks that the save file is created on a first run, that fund and stage changes are written
 * back to it right away as two encoded lines, and that a restart which keeps the file reads those
 * values back.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SaveFileTests
{
	[Fact]
	public void TheSaveIsCreatedUpdatedAndReadBackEncrypted()
	{
		GameRun.Start();
		Assert.True(File.Exists(GameRun.SavePath));
		Assert.Equal(1, UserManager.Instance.ProgStageNum);
		Assert.Equal(3000, UserManager.Instance.MyFund);

		UserManager.Instance.AddFundData(500);
		UserManager.Instance.SubFundData(200);
		UserManager.Instance.ProgStageNumAddUpdate(2);

		// Expected values are 3000 + 500 - 200 = 3300 for the fund and 1 + 2 = 3 for the stage,
		// which the decoded lines give in that order.
		string[] lines = File.ReadAllLines(GameRun.SavePath);
		Assert.Equal(2, lines.Length);
		Assert.All(lines, line => Assert.False(int.TryParse(line, out _)));
		Assert.DoesNotContain("3300", File.ReadAllText(GameRun.SavePath));
		Assert.Equal("3 3300", string.Join(" ", lines.Select(FileIO.Instance.AES.Decode)));

		GameRun.Start(false);
		Assert.Equal(3, UserManager.Instance.ProgStageNum);
		Assert.Equal(3300, UserManager.Instance.MyFund);
	}
}
