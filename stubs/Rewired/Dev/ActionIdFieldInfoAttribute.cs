// Stand-in for Rewired (Rewired_Core): Rewired.Dev.ActionIdFieldInfoAttribute, which the generated RewiredConsts carry.
using System;

namespace Rewired.Dev
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ActionIdFieldInfoAttribute : Attribute
	{
		public string categoryName;
		public string friendlyName;
	}
}
