/*
 * Reads and writes named string settings as a device service.
 */
namespace cyriLia.Certificati {
	public interface IApplicationSettings : IDeviceService {
		string Get(string name);
		void Set(string name, string value);
	}
}
