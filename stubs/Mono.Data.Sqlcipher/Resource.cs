// Stand-in for the resource ids of the Mono.Data.Sqlcipher library, which the app's Resource
// class sets to its own values at start.
namespace Mono.Data.Sqlcipher
{
	public partial class Resource
	{
		public partial class String
		{
			public static int library_name;
		}
	}
}
