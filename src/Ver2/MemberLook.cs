/*
 * Colors an athlete sprite by giving its UI Image a new material set up from the athlete's looks.
 * Each look index picks an entry from HairConfig. The entries are color pairs for top, pants and
 * boots, three hair shades, and overlay sprites for hair, tattoo, necklace and glasses. Every
 * sprite goes in as its texture plus its rectangle in 0 to 1 texture coordinates. Subclasses can
 * override the two base properties to draw elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class MemberLook : MonoBehaviour {
        public HairConfig Hair;
        public HairPosConfig Config;

        /// <summary>
        /// Look and HasLook record the last applied looks.
        /// </summary>
        protected AthleteLooks Look;
        protected bool HasLook;

        // The drawn sprite and its material; HairMover draws through a SpriteRenderer instead.
        protected virtual Sprite BaseSprite => GetComponent<Image>().sprite;
        protected virtual Material BaseMaterial { get => GetComponent<Image>().material; set => GetComponent<Image>().material = value; }

        public void Init(Athlete athlete) {
            Init(athlete.Look);
        }

        public void Init(AthleteLooks look) {
            Look = look;
            HasLook = true;
            // Each Init copies the current material, so the shared asset is never changed and
            // per-athlete colors stay separate.
            var material = new Material(BaseMaterial);

            var rect = BaseSprite.rect;
            var width = BaseSprite.texture.width;
            var height = BaseSprite.texture.height;
            // The sprite rectangle becomes texture coordinates, as min x, min y, max x, max y. For
            // example, x 32 to 64 in a 128-wide texture gives 0.25 to 0.5.
            material.SetVector("_SpriteRect", new Vector4(rect.xMin / width, rect.yMin / height, rect.xMax / width, rect.yMax / height));
            var top = Hair.Tops[look.TopColor];
            var pants = Hair.Pants[look.PantsColor];
            var boots = Hair.Boots[look.BootsColor];
            var hair = Hair.HairColors[look.HairColor];
            material.SetColor("_TopLightColor", top.Light);
            material.SetColor("_TopDarkColor", top.Dark);
            material.SetColor("_PantsLightColor", pants.Light);
            material.SetColor("_PantsDarkColor", pants.Dark);
            material.SetColor("_BootsLightColor", boots.Light);
            material.SetColor("_BootsDarkColor", boots.Dark);
            material.SetColor("_HairNormal", hair.Normal);
            material.SetColor("_HairDark", hair.Dark);
            material.SetColor("_HairHighlight", hair.Highlight);

            Set(material, Hair.Hairs[look.Hair], "_HairTexture", "_HairRect");
            Set(material, Hair.Tatoos[look.FaceTatoo], "_TatooTexture", "_TatooRect");
            Set(material, Hair.Necklaces[look.Necklace], "_NecklaceTexture", "_NecklaceRect");
            Set(material, Hair.Glasses[look.Glasses], "_GlassesTexture", "_GlassesRect");
            // The material must be assigned back, because all settings were made on the copy.
            BaseMaterial = material;
        }

        /// <summary>
        /// Passes one overlay sprite's texture and its normalized rectangle, so the material can
        /// find the sprite inside an atlas.
        /// </summary>
        private void Set(Material material, Sprite sprite, string textureKey, string rectKey) {
            var rect = sprite.rect;
            var width = sprite.texture.width;
            var height = sprite.texture.height;
            material.SetTexture(textureKey, sprite.texture);
            material.SetVector(rectKey, new Vector4(rect.xMin / width, rect.yMin / height, rect.xMax / width, rect.yMax / height));
        }
    }
}
