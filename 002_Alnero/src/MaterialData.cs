/*
 * Holds a shader name and a list of texture names for a material.
 */
using System.Collections.Generic;

class MaterialData
{
    string m_shaderName = string.Empty;
    List<string> m_textureName = new List<string>();
}
