#version 150 core

// The element's texture times u_multiplyColor; texels whose alpha (the mask) is above
// u_maximumMask are not drawn.
uniform sampler2D u_texture;
uniform vec4 u_multiplyColor;
uniform float u_maximumMask;

in vec2 v_texCoord;
out vec4 o_color;

void main()
{
    vec4 texel = texture(u_texture, v_texCoord);
    if (texel.a > u_maximumMask)
        discard;
    o_color = texel * u_multiplyColor;
}
