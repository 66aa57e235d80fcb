// Skybox pixel shader: the cube map seen from the camera along the direction to the pixel.
uniform samplerCube ps_s0;
varying vec4 vTexCoord0;

void main()
{
    gl_FragColor = textureCube(ps_s0, normalize(vTexCoord0.xyz));
}
