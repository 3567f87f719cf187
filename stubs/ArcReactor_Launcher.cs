// Stand-in for the third-party ArcReactor effect component: an empty component is enough.
using UnityEngine;

public class ArcReactor_Launcher : MonoBehaviour
{
}
