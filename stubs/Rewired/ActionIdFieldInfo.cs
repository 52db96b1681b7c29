// Stand-in for Rewired.Dev.ActionIdFieldInfoAttribute: names the action behind a generated id constant.
namespace Rewired.Dev {
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class ActionIdFieldInfoAttribute : System.Attribute {
		public string categoryName;
		public string friendlyName;
	}
}
