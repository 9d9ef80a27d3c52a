/*
 * Base model component holding an ID, a ComponentTypes value that starts as None, a model path and
 * a list of MaterialData.
 */
using System.Collections.Generic;

class ModelComponent
{
    internal enum ComponentTypes
    {
	None = -1,
        SkinnedModelComponent = 1,
        NonSkinnedModelComponent = 2
    };

    int m_modelComponentID = -1;
    protected ComponentTypes m_componentType = ComponentTypes.None;
    string m_modelPath = string.Empty;
    List<MaterialData> m_modelMaterials = new List<MaterialData>();

    internal ModelComponent(string baseString)
	{

	}
}
