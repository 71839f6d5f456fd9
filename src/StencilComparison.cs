// NOTE: The stencil test of a GrayScaleImage's material, numbered as the shader's comparison function.
public enum StencilComparison
{
    Never = 1,
    GEqual = 7
}
