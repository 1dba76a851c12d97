using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DigitalOpus.MB.Core
{
    public delegate void ProgressUpdateDelegate(string msg, float progress);
}
