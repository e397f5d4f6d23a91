/*
 * Holds a device name, numeric rating and quality level, which ToString prints together.
 */
namespace AndroidDeviceDetection {
	public class AndroidDevice {
	    public string Name;
        public int Rating;
        public Quality.Level Level;

		public override string ToString() {
	        return Name + "(rating = " + Rating + ", quality = " + Level + ")";
	    }
	}
}
