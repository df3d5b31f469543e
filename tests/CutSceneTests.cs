using Xunit;

public class CutSceneTests : GameTest
{
	[Fact]
	public void RoomOpeningScriptShowsItsMessageThenGivesControl ()
	{
		string screen = Run ("scene zousyositu", "wait 2", "show");
		Assert.Contains ("醒来时", screen);
		Assert.Contains ("no control", screen);
	}
}
