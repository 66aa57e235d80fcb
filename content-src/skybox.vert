// Skybox vertex shader: constants are the columns of World, View and Projection, then CameraPosition.
uniform vec4 vs_uniforms_vec4[13];
uniform vec4 posFixup;
attribute vec4 vs_v0;
varying vec4 vTexCoord0;

void main()
{
    vec4 position = vec4(vs_v0.xyz, 1.0);
    vec4 world = vec4(dot(position, vs_uniforms_vec4[0]), dot(position, vs_uniforms_vec4[1]), dot(position, vs_uniforms_vec4[2]), dot(position, vs_uniforms_vec4[3]));
    vec4 view = vec4(dot(world, vs_uniforms_vec4[4]), dot(world, vs_uniforms_vec4[5]), dot(world, vs_uniforms_vec4[6]), dot(world, vs_uniforms_vec4[7]));
    gl_Position = vec4(dot(view, vs_uniforms_vec4[8]), dot(view, vs_uniforms_vec4[9]), dot(view, vs_uniforms_vec4[10]), dot(view, vs_uniforms_vec4[11]));
    vTexCoord0 = vec4(world.xyz - vs_uniforms_vec4[12].xyz, 0.0);
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
