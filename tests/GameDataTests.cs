/*
 * Feeds two AGL messages, split into tokens as the reading thread splits them, to
 * GameData.updateInfo and checks that the second updates the same Agent in place.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameDataTests
{
	// The tokens that InfoThread makes of one message.
	static string[] Tokens(string message)
	{
		// Splitting on spaces, parentheses and commas makes "(80.0, 0, 16)" three number tokens.
		return message.Split(new char[] { ' ', '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void UpdateInfoReadsTwoAglMessages()
	{
		// The manager's decimal point is read as one where the user's locale writes a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		GameData gameData = new GameData(null);
		gameData.updateInfo(Tokens("AGL 1 A1 1 100 90 40 0 (80.0, 0, 16) (NaN, 8, NaN) (8, 0, 0) 2 1 1003 (240, 0, 240) 2 1001 (80, 0, 80) \n"));
		Agent agent = gameData.Agents["A1"];
		// (80.0, 0, 16) becomes (10, 0, 2), a division by 8, and in the velocity a NaN becomes 0,
		// so (NaN, 8, NaN) gives (0, 1, 0).
		Assert.Equal(new Vector3(10, 0, 2), agent.Position);
		Assert.Equal(new Vector3(0, 1, 0), agent.Velocity);
		Assert.True(gameData.StillInGame[2]);

		// Here (88, 0, 16) gives (11, 0, 2), and the health of 90 from the first message becomes
		// HealthPrev.
		gameData.updateInfo(Tokens("AGL 1 A1 1 100 70 40 1 (88, 0, 16) (NaN, 0, 16) (0, 0, 8) 1 1 1003 (0, 0, 0) \n"));
		Assert.Same(agent, gameData.Agents["A1"]);
		Assert.Equal(new Vector3(11, 0, 2), agent.Position);
		Assert.Equal(new Vector3(0, 0, 2), agent.Velocity);
		Assert.Equal(90, agent.HealthPrev);
		Assert.Equal(70, agent.Health);
		Assert.True(agent.IsObjectiveCarried);
		Assert.True(gameData.StillInGame[1]);
		Assert.False(gameData.StillInGame[2]);
		Assert.True(gameData.InfoUpdated);
		// The culture is reset so that later tests on this thread read numbers as usual.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}
}
