#version 150 core

// Copies the sRGB colour and writes its luma into the alpha channel, as the FXAA pass reads it.
uniform sampler2D u_texture;

in vec2 v_texCoord;
out vec4 o_color;

void main()
{
    vec3 rgb = texture(u_texture, v_texCoord).rgb;
    o_color = vec4(rgb, dot(rgb, vec3(0.299, 0.587, 0.114)));
}
