/*
 * Each derived object stamps local time at construction as its QueryTime.
 */
namespace TALMEVIO.VPSX.SOAP;

public abstract class VPSXObject {
	public DateTime QueryTime {
		get;
		set;
	}

	public VPSXObject() {
		QueryTime = DateTime.Now;
	}
}
