// Stand-in for the 2DxFX shader asset's shiny-reflect effect: a component that can be enabled, no shader.
public class _2dxFX_Shiny_Reflect : UnityEngine.Behaviour { }
