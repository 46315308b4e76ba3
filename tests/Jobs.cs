// One test per job of jobs.md, driven through the player's commands.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs
{
	[Fact]
	public void Job01_IntroOpensEditor()
	{
		using Session s = new Session();
		s.Do("wait 1");
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.True(Session.Shows("intro"));
		s.Do("wait 3");
		Assert.Equal("Editor", Application.loadedLevelName);
		Assert.True(Session.Shows("Titles on First Row"));
	}
}
