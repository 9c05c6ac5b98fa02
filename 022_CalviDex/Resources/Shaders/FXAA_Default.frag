#version 150 core

// Fast approximate anti-aliasing: blends across an edge found from the luma (alpha) of the
// neighbouring texels. u_RCPFrame is one texel (1/width, 1/height).
uniform sampler2D u_texture;
uniform vec2 u_RCPFrame;

in vec2 v_texCoord;
out vec4 o_color;

void main()
{
    float lumaNW = texture(u_texture, v_texCoord + vec2(-1.0, -1.0) * u_RCPFrame).a;
    float lumaNE = texture(u_texture, v_texCoord + vec2( 1.0, -1.0) * u_RCPFrame).a;
    float lumaSW = texture(u_texture, v_texCoord + vec2(-1.0,  1.0) * u_RCPFrame).a;
    float lumaSE = texture(u_texture, v_texCoord + vec2( 1.0,  1.0) * u_RCPFrame).a;
    vec4 center = texture(u_texture, v_texCoord);
    float lumaM = center.a;

    float lumaMin = min(lumaM, min(min(lumaNW, lumaNE), min(lumaSW, lumaSE)));
    float lumaMax = max(lumaM, max(max(lumaNW, lumaNE), max(lumaSW, lumaSE)));

    vec2 dir = vec2(-((lumaNW + lumaNE) - (lumaSW + lumaSE)), (lumaNW + lumaSW) - (lumaNE + lumaSE));
    float dirReduce = max((lumaNW + lumaNE + lumaSW + lumaSE) * (0.25 * 0.125), 1.0 / 128.0);
    float rcpDirMin = 1.0 / (min(abs(dir.x), abs(dir.y)) + dirReduce);
    dir = clamp(dir * rcpDirMin, vec2(-8.0), vec2(8.0)) * u_RCPFrame;

    vec3 rgbA = 0.5 * (texture(u_texture, v_texCoord + dir * (1.0 / 3.0 - 0.5)).rgb
                     + texture(u_texture, v_texCoord + dir * (2.0 / 3.0 - 0.5)).rgb);
    vec3 rgbB = rgbA * 0.5 + 0.25 * (texture(u_texture, v_texCoord - dir * 0.5).rgb
                                   + texture(u_texture, v_texCoord + dir * 0.5).rgb);
    float lumaB = dot(rgbB, vec3(0.299, 0.587, 0.114));

    o_color = vec4((lumaB < lumaMin || lumaB > lumaMax) ? rgbA : rgbB, 1.0);
}
