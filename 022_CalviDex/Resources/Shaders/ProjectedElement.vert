#version 150 core

// An element of the projector frame: its quad's position goes through the element's model
// matrix and the projector's projection (u_modelViewProjection).
uniform mat4 u_modelViewProjection;

in vec3 i_position;
in vec2 i_texCoord;

out vec2 v_texCoord;

void main()
{
    v_texCoord = i_texCoord;
    gl_Position = u_modelViewProjection * vec4(i_position, 1.0);
}
