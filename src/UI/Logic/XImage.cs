/*
 * Holds an image's sprite, material, alpha, active flag and color apart from the view. Each
 * property set pushes the value through the matching setter delegate, if one is attached.
 * PresenterReady only marks the object as ready and replays nothing. A view that attaches after
 * values were set must therefore read the properties or call the public call methods itself.
 */
using UnityEngine;

namespace UI.Logic {
    public class XImage {
        private Sprite _sprite;
        private Material _material;
        private bool _didPresenterReady;
        /// <summary>
        /// Defaults are alpha 1, active and white. None of them reaches the view until its property
        /// is set or its call method runs.
        /// </summary>
        private float _alpha = 1;
        private Vector2 _deltaSize = new Vector2();
        private bool _active = true;
        private Color _color = Color.white;

        public SetSpriteDelegate SpriteSetter;
        public SetMaterialDelegate MaterialSetter;
        public SetAlphaDelegate AlphaSetter;
        public SetActiveDelegate ActiveSetter;
        public SetColorDelegate ColorSetter;

        public XImage() {

        }

        public void PresenterReady() {
            if (_didPresenterReady) {
                return;
            }
            _didPresenterReady = true;
        }

        public Sprite Sprite {
            set {
                _sprite = value;

                callSpriteSetter();
            }
            get {
                return _sprite;
            }
        }

        public Material Material {
            set {
                // Setting the same non-null material again is skipped. Every other property pushes
                // its value even when it has not changed.
                if (_material != null && _material == value) {
                    return;
                }
                _material = value;

                callMaterialSetter();
            }
            get {
                return _material;
            }
        }

        public float Alpha {
            set {
                _alpha = value;

                callAlphaSetter();
            }
            get {
                return _alpha;
            }
        }

        public bool Active {
            set {
                _active = value;

                callActiveSetter();
            }
            get {
                return _active;
            }
        }

        public Color Color {
            set {
                _color = value;

                callColorSetter();
            }
            get {
                return _color;
            }
        }

        private void callSpriteSetter() {
            if (SpriteSetter != null) {
                SpriteSetter(_sprite);
            }
        }

        /// <summary>
        /// These call methods are public, unlike the sprite one, so a view can push the stored
        /// values on demand.
        /// </summary>
        public void callMaterialSetter() {
            if (MaterialSetter != null) {
                MaterialSetter(_material);
            }
        }

        public void callAlphaSetter() {
            if (AlphaSetter != null) {
                AlphaSetter(_alpha);
            }
        }

        public void callActiveSetter() {
            if (ActiveSetter != null) {
                ActiveSetter(_active);
            }
        }

        public void callColorSetter() {
            if (ColorSetter != null) {
                ColorSetter(_color);
            }
        }

        public delegate void SetSpriteDelegate(Sprite sprite);

        public delegate void SetMaterialDelegate(Material material);

        public delegate void SetAlphaDelegate(float alpha);

        public delegate void SetActiveDelegate(bool active);

        public delegate void SetColorDelegate(Color color);
    }
}
