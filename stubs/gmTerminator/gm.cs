// Stand-in for the gmTerminator ad SDK (outside, not rebuilt): calls are logged, no ad button or native message exists.
#pragma warning disable CS8981 // the SDK names its class gm
using UnityEngine;

namespace gmTerminator
{
    public class gm
    {
        public gm(MonoBehaviour owner) { }

        public void gm_create_Button_guanggao59(string id, Transform parent, Vector3 pos, string imagePath, Vector2 a, Vector2 b) =>
            Debug.Log("gm create ad button " + id + " " + imagePath);

        public static void gmst_sendMsgToAndroid(string name, string msg) => Debug.Log("gm sendMsgToAndroid " + name + " " + msg);
    }
}
