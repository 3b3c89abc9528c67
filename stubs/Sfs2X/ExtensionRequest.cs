// Stand-in for the SmartFox client's ExtensionRequest (a command and its parameters for the server extension).
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public class ExtensionRequest
	{
		public string ExtCmd { get; private set; }
		public ISFSObject Parameters { get; private set; }

		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			ExtCmd = extCmd;
			Parameters = parameters ?? SFSObject.NewInstance();
		}
	}
}
