// Stand-in for the Fabric / Crashlytics Unity plugin (Fabric.Internal, Fabric.Internal.Crashlytics, Fabric.Runtime):
// no crash reporting; the init components and Initialize only print a "[Fabric stand-in]" line.
using UnityEngine;

namespace Fabric.Internal
{
	public class FabricInit : MonoBehaviour
	{
		void Awake() => Debug.Log("[Fabric stand-in] FabricInit on " + gameObject.name);
	}
}

namespace Fabric.Internal.Crashlytics
{
	public class CrashlyticsInit : MonoBehaviour
	{
		void Awake() => Debug.Log("[Fabric stand-in] CrashlyticsInit on " + gameObject.name);
	}
}

namespace Fabric.Runtime
{
	public class Fabric
	{
		public static void Initialize() => Debug.Log("[Fabric stand-in] Fabric.Initialize()");
	}
}
