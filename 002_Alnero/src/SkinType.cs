/*
 * Parses one "id,textureID,name" line into a skin or eye entry. Its static lookups scan a list in
 * order and return the first entry matching by ID or by exact name, or null when none matches.
 */
using System.Collections.Generic;

class SkinType
{
	int m_skinID = -1;
	string m_skinName = string.Empty;
	int m_textureID = -1;

	internal SkinType (string lineString)
	{
        string[] str = lineString.Split(','); // split the data into id and strings
        // A line with fewer than three fields keeps the defaults of ID -1, texture -1 and an empty
        // name, while non-integer numbers make int.Parse throw.
        if(str.Length > 2)
        {
            string skinIDString = str[0];
            string textureIDString = str[1];
            string skinNameString = str[2];
			m_skinID = int.Parse(skinIDString);
			m_textureID = int.Parse(textureIDString);
			m_skinName = skinNameString;
        }
	}

	internal int SkinID
	{
		get
		{
			return m_skinID;
		}
	}

	internal string SkinName
	{
		get
		{
			return m_skinName;
		}
	}

	internal int TextureID
	{
		get
		{
			return m_textureID;
		}
	}

	internal static SkinType GetSkinForID(int skinID, List<SkinType> refList)
	{
		for (int i=0; i< refList.Count; i++)
		{
			SkinType skinInLoop = refList[i];
			if (skinInLoop.SkinID == skinID)
			{
				return skinInLoop;
			}
		}

		return null;
	}

	internal static SkinType GetSkinForString(string skinName, List<SkinType> refList)
	{
		for (int i=0; i< refList.Count; i++)
		{
			SkinType skinInLoop = refList[i];
			if (skinInLoop.SkinName == skinName)
			{
				return skinInLoop;
			}
		}
		
		return null;
	}
}
