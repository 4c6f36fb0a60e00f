/*
 * Object actions: look at, tunnel to, zoom with optional alignment, and isolate.
 */
namespace Evrevel.Enterprise
{
	public interface PointableObject
	{
		void LookAt();

		void TunnelTo();

		void ZoomTo();

		void ZoomTo(bool align);

		void Isolate();
	}
}
