/*
 * Builds Unity Color values from 0-255 integer channels, from hue, saturation and value, or at
 * random. The color receiver only makes these callable as extensions; no method reads it, so each
 * result depends only on the other arguments.
 */
using UnityEngine;

public static class ColorExtensions 
{
    public static Color ColorFromRGB(this Color color, int r, int g, int b, int a) 
    {
	    float red,blue,green;
	    float alpha = 0;
	
	    // Dividing by 255f maps 0..255 onto 0..1, so 128 gives about 0.502; inputs outside 0..255
	    // are not clamped and produce channels outside that range.
	    red =  r/255f;
	    green =  g/255f;
	    blue =  b/255f;
	    alpha =  a/255f;
	
	    Color localColor = new Color(red,green,blue,alpha);
	    
	    return localColor;
    }

    // h (int)	0-360
    //s (float) 0-1
    //v (float) 0-1
    public static Color ColorFromHSV(this Color color, int h, float s, float v)
    {
        // Saturation and value are clamped into 0..1, but the hue is not clamped.
        if (s < 0)
            s = 0;
        if (v < 0)
            v = 0;
        if (s > 1)
            s = 1;
        if (v > 1)
            v = 1;

        float newSaturation; // saturation level; 0 to 1
        float newLightness; // lightness level; 0 to 1
        newSaturation = s;
        newLightness = v;

        // Dividing by 60 picks one of six 60-degree sectors; h = 200 gives 3.333, so si = 3 and f
        // is about 0.333.
        float scaledHue = (h % 360) / 60.0f; // hue is in range 0 to 6

        int si = (int)scaledHue; // integer part of scaledHue
        float f = scaledHue - si; // fractional part of scaledHue
        // t1 is the lowest channel; t2 falls and t3 rises as f goes from 0 to 1 within a sector.
        float t1 = newLightness * (1 - newSaturation);
        float t2 = newLightness * (1 - newSaturation * f);
        float t3 = newLightness * (1 - newSaturation * (1 - f));

        float red;
        float green;
        float blue;
        if (si == 0)
        {
            red = newLightness;
            green = t3;
            blue = t1;
        }
        else if (si == 1)
        {
            red = t2;
            green = newLightness;
            blue = t1;
        }
        else if (si == 2)
        {
            red = t1;
            green = newLightness;
            blue = t3;
        }
        else if (si == 3)
        {
            // For h = 200, s = 1, v = 1: t1 = 0 and t2 = 0.667, giving red 0, green 0.667 and blue
            // 1.
            red = t1;
            green = t2;
            blue = newLightness;
        }
        else if (si == 4)
        {
            red = t3;
            green = t1;
            blue = newLightness;
        }
        else // si == 5
        {
            red = newLightness;
            green = t1;
            blue = t2;
        }

        // Return the new color
        return new Color(red, green, blue, 1.0f);
    }

    public static Color RandomColor(this Color color) 
    {
        float red, blue, green;
        float alpha = 0;

        // The int Random.Range returns 0 to 255, so each channel, alpha included, takes one of 256
        // evenly spaced steps, and alpha can come out as 0.
        red = Random.Range( 0, 256 ) / 255f;
        blue = Random.Range( 0, 256 ) / 255f;
        green = Random.Range( 0, 256 ) / 255f;
        alpha = Random.Range( 0, 256 ) / 255f;

        Color localColor = new Color( red, green, blue, alpha );

        return localColor;
    }
}
