#version 150 core

// Full-screen quad: position and texture coordinate come at the locations
// OffScreenRenderer.AttributeLocationsTextured binds (0 and 1).
in vec3 i_position;
in vec2 i_texCoord;

out vec2 v_texCoord;

void main()
{
    v_texCoord = i_texCoord;
    gl_Position = vec4(i_position, 1.0);
}
