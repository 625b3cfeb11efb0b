/*
 * Holds a color as hue in degrees plus saturation, value and alpha in 0..1, and converts between
 * that form and Unity's RGB Color. The Color constructor finds hue from whichever channel is
 * largest, and ToColor splits the hue circle into six 60-degree sectors to rebuild the channels.
 * GetRandomColor is a one-call wrapper that builds a ColorHSV from the given values and converts
 * it.
 */
using UnityEngine;
class ColorHSV
{
     private float h;// 0 to 360;
     private float s;//0 to 1;
     private float v;//0 to 1;
     private float a;//0 to 1;

     public ColorHSV(float h, float s, float v)
     {
          this.h = h; this.s = s; this.v = v; 
          this.a = 1;   
     }
     public ColorHSV(float h, float s, float v, float a)
     {
          this.h = h; this.s = s; this.v = v; this.a = a;    
     }
     public ColorHSV(Color color)
     {
          float minVal = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
          float maxVal = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
          float delta = maxVal - minVal;

          this.v = maxVal;
          // Black and grays have no defined hue, so hue is set to -1 and saturation to 0; ToColor
          // then takes its gray branch before it reads hue.
          if (Mathf.Approximately(maxVal, 0)) { this.s = 0; this.h = -1; return; }
          else
          {
               this.s = delta / maxVal;
          }
          if (Mathf.Approximately(minVal, maxVal) )
          {
               this.v = maxVal;
               this.s = 0; this.h = -1;
               return;
          }
          // Hue is the offset inside the largest channel's sector, scaled by 60 and wrapped: for
          // (1, 0.5, 0) red is largest, delta 1, h = 0.5 * 60 = 30; for (1, 0, 1) h = -1 * 60 +
          // 360 = 300.
          if (color.r == maxVal) { this.h = (color.g - color.b) / delta; }
          else if (color.g == maxVal) { this.h = 2 + (color.b - color.r) / delta; }
          else { this.h = 4 + (color.r - color.g) / delta; }
          this.h *= 60;
          if (this.h < 0) { this.h += 360; }
     }

     public Color ToColor()
     {
          if (this.s == 0f) { return new Color(this.v, this.v, this.v, this.a); }
          float sector = this.h / 60;
          int sectorInt = (int)Mathf.Floor(sector);
          float frac = sector - sectorInt;
          float op = this.v;
          float om = v * (1 - s);
          float mo = v * (1 - s * frac);
          float mi = v * (1 - s * (1 - frac));
          Color r = new Color(0, 0, 0, a);
          switch (sectorInt)
          {
               case 0 : 
                    r.r = op; r.g = mi; r.b = om;
                    break;
               case 1:
                    r.r = mo; r.g = op; r.b = om;
                    break;
               case 2:
                    r.r = om; r.g = op; r.b = mi;
                    break;
               case 3:
                    r.r = om; r.g = mo; r.b = op;
                    break;
               case 4:
                    r.r = mi; r.g = om; r.b = op;
                    break;
               // Default covers sector 5 and any sector outside 0..5, such as 6 from a hue of
               // exactly 360.
               default:
                    r.r = op; r.g = om; r.b = mo;
                    break;
          }
          return r;
     }
     public static Color GetRandomColor(float h, float s, float v)
     {
          return new ColorHSV(h, s, v).ToColor();
     }

}
