// Stand-in for 2DxFX's grayscale effect (shader package, not rebuilt): only its enabled flag matters.
public class _2dxFX_GrayScale : UnityEngine.MonoBehaviour { }
