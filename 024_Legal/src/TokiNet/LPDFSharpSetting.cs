/*
 * Holds a fixed set of double-valued layout numbers: a rectangle's width, height and X/Y position,
 * X/Y positions for the identification number, payment count and title, and the identification
 * number's height. Each property is backed by its own private field rather than by the
 * ApplicationSettingsBase store, and nothing here loads or saves those fields. Values therefore
 * start at the constructor's defaults and change only through the setters. No change notification
 * is raised, so a caller sees a new value only by reading the property again.
 */
using System.Configuration;

namespace Legal.TokiNet
{
    /// <summary>
    /// LPDFSharpの設定
    /// </summary>
    public class LPDFSharpSetting : ApplicationSettingsBase
    {
        /// <summary>
        /// Backing field for Rect_Width; like the ten fields below it, it is written only by the
        /// constructor or by its own property setter.
        /// </summary>
        private double _rect_width;
        /// <summary>
        /// Rectの幅
        /// </summary>
        public double Rect_Width
        {
            get
            {
                return this._rect_width;
            }
            set
            {
                // A same-value write returns early, and since nothing follows the assignment this
                // changes nothing observable. Because this is double equality, NaN never equals
                // itself and is always assigned, while 0.0 and -0.0 compare equal, so -0.0 does
                // not replace a stored 0.0.
                if ((this._rect_width == value))
                {
                    return;
                }
                this._rect_width = value;
            }
        }
        private double _rect_height;
        /// <summary>
        /// Rectの高さ
        /// </summary>
        public double Rect_Height
        {
            get
            {
                return this._rect_height;
            }
            set
            {
                if ((this._rect_height == value))
                {
                    return;
                }
                this._rect_height = value;
            }
        }
        private double _rect_X;
        /// <summary>
        /// RectのX座標
        /// </summary>
        public double Rect_X
        {
            get
            {
                return this._rect_X;
            }
            set
            {
                if ((this._rect_X == value))
                {
                    return;
                }
                this._rect_X = value;
            }
        }
        private double _rect_Y;
        /// <summary>
        /// RectのY座標
        /// </summary>
        public double Rect_Y
        {
            get
            {
                return this._rect_Y;
            }
            set
            {
                if ((this._rect_Y == value))
                {
                    return;
                }
                this._rect_Y = value;
            }
        }
        private double _num_X;
        /// <summary>
        /// 識別番号X座標
        /// </summary>
        public double Num_X
        {
            get
            {
                return this._num_X;
            }
            set
            {
                if ((this._num_X == value))
                {
                    return;
                }
                this._num_X = value;
            }
        }
        private double _num_Y;
        /// <summary>
        /// 識別番号Y座標
        /// </summary>
        public double Num_Y
        {
            get
            {
                return this._num_Y;
            }
            set
            {
                if ((this._num_Y == value))
                {
                    return;
                }
                this._num_Y = value;
            }
        }
        private double _siki_size;
        /// <summary>
        /// 識別番号の高さ
        /// </summary>
        public double Siki_Size
        {
            get
            {
                return this._siki_size;
            }
            set
            {
                if ((this._siki_size == value))
                {
                    return;
                }
                this._siki_size = value;
            }
        }
        private double _ki_X;
        /// <summary>
        /// 払込回数X座標
        /// </summary>
        public double Ki_X
        {
            get
            {
                return this._ki_X;
            }
            set
            {
                if ((this._ki_X == value))
                {
                    return;
                }
                this._ki_X = value;
            }
        }
        private double _ki_Y;
        /// <summary>
        /// 払込回数Y座標
        /// </summary>
        public double Ki_Y
        {
            get
            {
                return this._ki_Y;
            }
            set
            {
                if ((this._ki_Y == value))
                {
                    return;
                }
                this._ki_Y = value;
            }
        }
        private double _siki_X;
        /// <summary>
        /// タイトルX座標
        /// </summary>
        public double Siki_X
        {
            get
            {
                return this._siki_X;
            }
            set
            {
                if ((this._siki_X == value))
                {
                    return;
                }
                this._siki_X = value;
            }
        }
        private double _siki_Y;
        /// <summary>
        /// タイトルY座標
        /// </summary>
        public double Siki_Y
        {
            get
            {
                return this._siki_Y;
            }
            set
            {
                if ((this._siki_Y == value))
                {
                    return;
                }
                this._siki_Y = value;
            }
        }
        /// <summary>
        /// Seeds every field with a default layout so that a new instance is usable without any
        /// setter calls. The numbers carry no unit here; they take whatever unit the code that
        /// reads them applies.
        /// </summary>
        public LPDFSharpSetting()
        {
            // The rectangle defaults to a 10 by 10 box anchored at X 50, Y 100.
            this._rect_width = 10;
            this._rect_height = 10;
            this._rect_X = 50;
            this._rect_Y = 100;
            // The identification number starts at (52, 105), which is 2 right of and 5 past the
            // rectangle's anchor, with height 10 from _siki_size on the next line.
            this._num_X = 52;
            this._num_Y = 105;
            this._siki_size = 10;
            // The payment count defaults to (100, 90) and the title, held in the Siki_X/Siki_Y
            // pair, to (80, 95). Siki_Size sets the identification number's height, not the
            // title's.
            this._ki_X = 100;
            this._ki_Y = 90;
            this._siki_X = 80;
            this._siki_Y = 95;
        }
    }
}
