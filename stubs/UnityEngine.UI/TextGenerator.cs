// Stands in for UnityEngine.TextGenerator: measures text without a font. A character is taken as
// a fixed share of the font size (wide for CJK and Hangul), a line as 1.15 times the font size;
// rich-text tags take no room. Lines wrap at spaces (or inside a word too long for a line).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class TextGenerator
    {
        const float NarrowWidth = 0.55f;
        const float WideWidth = 1f;
        const float LineHeight = 1.15f;

        static readonly Regex Tags = new Regex(@"</?(color|b|i|size|material|quad)(=[^>]*)?>");

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float width = 0;
            foreach (var line in Strip(str).Split('\n'))
            {
                width = Mathf.Max(width, Measure(line, settings.fontSize));
            }
            return width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            int lines = 0;
            foreach (var line in Strip(str).Split('\n'))
            {
                lines += Wrap(line, settings.fontSize, settings.generationExtents.x);
            }
            return lines * settings.fontSize * LineHeight;
        }

        static string Strip(string str)
        {
            return Tags.Replace(str ?? "", "").Replace("\r", "");
        }

        static float CharWidth(char c, int fontSize)
        {
            bool wide = c >= '\u1100' && !char.IsWhiteSpace(c);
            return (wide ? WideWidth : NarrowWidth) * fontSize;
        }

        static float Measure(string line, int fontSize)
        {
            float width = 0;
            foreach (var c in line)
            {
                width += CharWidth(c, fontSize);
            }
            return width;
        }

        // Number of lines one paragraph takes in the given width.
        static int Wrap(string line, int fontSize, float maxWidth)
        {
            if (maxWidth <= 0)
            {
                return 1;
            }
            int lines = 1;
            float x = 0;
            foreach (var piece in Words(line))
            {
                var word = piece;
                if (x > 0 && x + Measure(word, fontSize) > maxWidth)
                {
                    lines++;
                    x = 0;
                    word = word.TrimStart(' ');
                }
                // A word wider than a whole line breaks where the line runs out.
                foreach (var c in word)
                {
                    float w = CharWidth(c, fontSize);
                    if (x > 0 && x + w > maxWidth)
                    {
                        lines++;
                        x = 0;
                    }
                    x += w;
                }
            }
            return lines;
        }

        // Splits a line into words, each with the spaces before it.
        static IEnumerable<string> Words(string line)
        {
            int start = 0;
            for (int i = 1; i <= line.Length; i++)
            {
                if (i == line.Length || (line[i] == ' ' && line[i - 1] != ' '))
                {
                    yield return line.Substring(start, i - start);
                    start = i;
                }
            }
        }
    }
}
