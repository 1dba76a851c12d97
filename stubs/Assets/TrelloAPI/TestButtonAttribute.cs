// Stand-in for the TrelloAPI client asset: TestButtonAttribute, an inspector button marker (no editor here, so it only marks).
using System;

namespace TrelloAPI
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class TestButtonAttribute : Attribute
	{
		public bool isActiveInEditor = true;

		public TestButtonAttribute(string buttonLabel, string methodName)
		{
		}
	}
}
