/*
 * Provides two WinForms panels that paint their own backgrounds with GDI+. RoundedCornersPanel
 * draws itself in OnPaint as a red rounded rectangle with a white outline, using FillRoundRect,
 * which builds its outline through GetRoundRectPath. GradientPanel instead renders a gradient into
 * a bitmap the size of the panel and installs it as a stretched BackgroundImage. The constructor,
 * ForceRepaint and every property setter re-render that bitmap through paintGradient, and each new
 * bitmap replaces and disposes the previous one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace GradientPanelLib
{
	public class RoundedCornersPanel : System.Windows.Forms.Panel
	{   
        private System.ComponentModel.IContainer components = null;
        public RoundedCornersPanel()
        {            
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        /// <summary>
        /// Builds a closed rounded rectangle from four quarter arcs, clockwise from the top-left,
        /// after clearing pPath. The diameter is clamped to the rectangle's width and height. With
        /// r = (0,0,100,60) and dia 12, the arcs sit in 12x12 boxes at (0,0), (87,0), (87,47) and
        /// (0,47), so the right and bottom edges land on 99 and 59, inside a 100x60 surface.
        /// </summary>
        public void GetRoundRectPath(ref GraphicsPath pPath,
                                            Rectangle r,
                                            int dia)//dia is diameter
        {            
            Rectangle pTopLeft;
            if (dia > r.Width) dia = r.Width;
            if (dia > r.Height) dia = r.Height;
            pTopLeft = new Rectangle(r.X, r.Y, dia, dia);
            pPath.Reset();
            pPath.AddArc(pTopLeft, 180, 90);
            // When the diameter is exactly 20, the arc boxes grow to 21 and the step shrinks by
            // one. At width 100 the right arc box then starts at 78 and still ends at 99.
            if (dia == 20)
            {
                pTopLeft.Width += 1;
                pTopLeft.Height += 1;
                r.Width -= 1; r.Height -= 1;
            }
            pTopLeft.X += (r.Width - dia - 1);
            pPath.AddArc(pTopLeft, 270, 90);
            pTopLeft.Y += (r.Height - dia - 1);
            pPath.AddArc(pTopLeft, 0, 90);
            pTopLeft.X -= (r.Width - dia - 1);
            pPath.AddArc(pTopLeft, 90, 90);
            pPath.CloseFigure();
        }
        /// <summary>
        /// Fills and then outlines the path for a corner radius in the given border colour. The
        /// 1-pixel pen is centred on the path, so it straddles the fill edge.
        /// </summary>
        private void FillRoundRect(Graphics pGraphics, 
                                Brush pBrush, 
                                Rectangle r, 
                                Color border,
                                int radius) //radius is the half of the diameter
        {
            int dia = 2 * radius;
            GraphicsUnit pUnit;
            // The page unit is switched to pixels so the rectangle is read as pixel coordinates,
            // and it is restored before returning. SmoothingMode stays on AntiAlias afterwards.
            pUnit = pGraphics.PageUnit;
            pGraphics.PageUnit = GraphicsUnit.Pixel;
            pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            Pen pen = new Pen(border, 1.0f);
            pen.Alignment = PenAlignment.Center;
            GraphicsPath pGraphicsPath = new GraphicsPath();
            GetRoundRectPath(ref pGraphicsPath, r, dia);
            pGraphics.FillPath(pBrush, pGraphicsPath);
            pGraphics.DrawPath(pen, pGraphicsPath);
            pGraphics.PageUnit = pUnit;
            pen.Dispose();
            pGraphicsPath.Dispose();

        }
        /// <summary>
        /// Covers the whole client area with radius 6, which GetRoundRectPath receives as diameter
        /// 12.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
            using (SolidBrush mySolidBrush = new SolidBrush(Color.Red))
            {
                FillRoundRect(e.Graphics, mySolidBrush, r, Color.White, 6);
            }

            
        }

	}

    
	/// <summary>
	/// Selects how paintGradient fills the bitmap. gpmNormal uses StartColor and EndColor, while
	/// gpmHead and gpmBody use fixed colour stops and ignore both properties.
	/// </summary>
	public enum GradientPaintMode
	{
		gpmNormal = 0,
		gpmHead = 1,
		gpmBody = 2
	}

    public class GradientPanel : System.Windows.Forms.Panel
	{

			private GradientPaintMode paintMode = GradientPaintMode.gpmNormal;

			private Color startColor;
			private Color endColor;

            


			/// <summary>
			/// Read only in gpmBody mode, where it adds the white rounded inner area.
			/// </summary>
			private bool paintRoundedPanel;

			public void ForceRepaint()
			{
				paintGradient();
			}

			/// <summary>
			/// Each setter re-renders the background at once, so a setting takes effect without
			/// waiting for a paint.
			/// </summary>
			public bool PaintRoundedPanel
			{
				get
				{
					return paintRoundedPanel;
				}
				set
				{
					paintRoundedPanel = value;
					paintGradient();
				}
			}

			public GradientPaintMode PaintMode
			{	
				get
				{
					return paintMode;
				}
				set
				{	
					paintMode = value;
					paintGradient();	
				}
			}

			public Color StartColor
			{  
				get
				{
					return startColor;
				}
				set
				{
					startColor = value;
					paintGradient();
				}
				
			}

			public Color EndColor
			{  
				get
				{
					return endColor;
				}
				set
				{
					endColor = value;
					paintGradient();
				}			
			}

			private System.ComponentModel.IContainer components = null;
			public GradientPanel()
			{
				// ResizeRedraw repaints on resize. The existing bitmap is then stretched to the
				// new size, because resizing does not call paintGradient.
				SetStyle(ControlStyles.ResizeRedraw, true);
				InitializeComponent();
				// Renders at the panel's current, default size with both colours still at their
				// default value.
				this.paintGradient();
			}

			/// <summary>
			/// Parses base-16 digits, so "1f" gives 31. Non-hex characters throw a FormatException.
			/// </summary>
			public int HexToInt(string s)
			{
				return Convert.ToInt32(s,16);
			}

			/// <summary>
			/// Accepts only the form "#RRGGBB", for example "#1f1f1f" gives (31,31,31). Any other
			/// length or a missing "#" gives White. A correctly shaped string with non-hex digits
			/// throws from HexToInt instead.
			/// </summary>
			public Color HexToColor(string hexString)
			{
				if (hexString.StartsWith("#") == true && hexString.Length == 7)
				{
					int r = 0;
					int g = 0;
					int b = 0;
            
					r = HexToInt(hexString.Substring(1,2));
					g = HexToInt(hexString.Substring(3,2));
					b = HexToInt(hexString.Substring(5,2));
            
					return Color.FromArgb(r,g,b);
				}
				else
					return System.Drawing.Color.White;
			}

			/// <summary>
			/// Draws into a fresh bitmap and assigns it to BackgroundImage. A mode outside the
			/// three cases leaves the background unchanged.
			/// </summary>
			private void paintGradient()
			{	
				// The Bitmap constructor throws if either Width or Height is zero. The bitmap it
				// replaces is disposed at the end.
				Image oldBitmap = this.BackgroundImage;
				Bitmap bitmap = new Bitmap(this.Width, this.Height);
				Graphics gp = Graphics.FromImage(bitmap);		

				switch(paintMode)
				{
					case GradientPaintMode.gpmNormal:

						// The gradient runs diagonally from the top-left corner (StartColor) to
						// the bottom-right corner (EndColor).
						LinearGradientBrush linGrBrush = new LinearGradientBrush
							(
							new Point(0,0),
							new Point(this.Width, this.Height),
							startColor,
							endColor
							);                                                     
        
						gp.FillRectangle(linGrBrush, new Rectangle(0,0, this.Width, this.Height));
						linGrBrush.Dispose();
															
						this.BackgroundImage = bitmap;                                               
						this.BackgroundImageLayout = ImageLayout.Stretch;

						break;


					case GradientPaintMode.gpmHead:
						 
						Color[] colorsH = new Color[4];    
						colorsH[0] = HexToColor("#090909");  
						colorsH[1] = HexToColor("#272727"); 
						colorsH[2] = HexToColor("#1f1f1f");                                               
						colorsH[3] = HexToColor("#353535");
                        
						// Stops at 0.49 and 0.5 make an almost hard step at mid-height, with the
						// top half going #090909 to #272727 and the bottom half #1f1f1f to
						// #353535. ColorBlend needs equal-length arrays whose positions start at 0
						// and end at 1.
						float[] positionsH = new float[4];
						positionsH[0] = 0.0f;//first color position in gradient                                                
						positionsH[1] = 0.49f;//second color position in gradient                                              
						positionsH[2] = 0.5f;//third color position in gradient   
						positionsH[3] = 1.0f;//fourth color position in gradient


						ColorBlend myBlendH = new ColorBlend();

						myBlendH.Colors = colorsH;
						myBlendH.Positions = positionsH;	
	
						LinearGradientBrush linGrBrushHead = new LinearGradientBrush
							(                                          
							new Rectangle(0,0, this.Width, this.Height),                                                
							HexToColor("#1f1f1f"),                                                
							HexToColor("#353535"),    
							LinearGradientMode.Vertical
							);
                                   
						// InterpolationColors replaces the two colours passed to the constructor,
						// so only the blend decides the result.
						linGrBrushHead.InterpolationColors = myBlendH;
						gp.FillRectangle(linGrBrushHead, new Rectangle(0,0, this.Width, this.Height));
						linGrBrushHead.Dispose();

						this.BackgroundImage = bitmap;
						this.BackgroundImageLayout = ImageLayout.Stretch;

						break;

					case GradientPaintMode.gpmBody:

						Color[] colorsB = new Color[6];
						colorsB[0] = HexToColor("#363636");
						colorsB[1] = HexToColor("#5c5c5c");						
						colorsB[2] = HexToColor("#5c5c5c");
						colorsB[3] = HexToColor("#393939");
						colorsB[4] = HexToColor("#393939");
						colorsB[5] = HexToColor("#606060");


						// On a panel 60 high the stops fall at 0, 3, 9, 45, 48 and 60 pixels. The
						// repeated colours hold a flat #5c5c5c band from 3 to 9 and a flat #393939
						// band from 45 to 48.
						float[] positionsB = new float[6];
						positionsB[0] = 0.0f;		//first color position in gradient
						positionsB[1] = 0.05f;		//second color position in gradient
						positionsB[2] = 0.15f;		//third color position in gradient
						positionsB[3] = 0.75f;		//fourth color position in gradient
						positionsB[4] = 0.8f;		//fifth color position in gradient
						positionsB[5] = 1.0f;		//sixth color position in gradient

						ColorBlend myBlendB = new ColorBlend();

						myBlendB.Colors = colorsB;
						myBlendB.Positions = positionsB;	
	
						LinearGradientBrush linGrBrushB = new LinearGradientBrush
							(
							new Rectangle(0,0, this.Width, this.Height),
							HexToColor("#1f1f1f"),
							HexToColor("#353535"),
							LinearGradientMode.Vertical
							);
                                   
						linGrBrushB.InterpolationColors = myBlendB;	

						gp.FillRectangle(linGrBrushB, new Rectangle(0,0, this.Width, this.Height));
						linGrBrushB.Dispose();


						if (true == paintRoundedPanel)
						{
							SolidBrush mySolidBrush = new SolidBrush(Color.White);

							// The white inner area is inset 10 pixels left and right, 3 at the top
							// and 40 at the bottom; on a panel 100 by 60 this is 80 by 17 at
							// (10,3). A panel with no room for it gets none.
							Rectangle r = new Rectangle(10,3,this.Width-20,this.Height-43);
							// Radius 5 is passed to GetRoundRectPath as diameter 10.
							if (r.Width > 0 && r.Height > 0) this.FillRoundRect(gp, mySolidBrush, r, Color.White, 5);
							mySolidBrush.Dispose();
						}

												
						this.BackgroundImage = bitmap;
						this.BackgroundImageLayout = ImageLayout.Stretch;
						break;

				}
				gp.Dispose();
				// The old image is disposed only after the new one is installed and only if it
				// differs. This keeps the control from holding a disposed image.
				if (oldBitmap != null && oldBitmap != this.BackgroundImage) oldBitmap.Dispose();
			}

			/// <summary>
			/// Builds the same path as RoundedCornersPanel.GetRoundRectPath, including the clamping
			/// and the special case for diameter 20.
			/// </summary>
			public void GetRoundRectPath(ref GraphicsPath pPath,
										Rectangle r,
										int dia)//dia: diameter
			{            
				Rectangle pTopLeft;
				if (dia > r.Width) dia = r.Width;
				if (dia > r.Height) dia = r.Height;
				pTopLeft = new Rectangle(r.X, r.Y, dia, dia);
				pPath.Reset();
				pPath.AddArc(pTopLeft, 180, 90);
				if (dia == 20)
				{
					pTopLeft.Height += 1;
					pTopLeft.Width += 1;
					r.Width -= 1; r.Height -= 1;
				}
				pTopLeft.X += (r.Width - dia - 1);
				pPath.AddArc(pTopLeft, 270, 90);
				pTopLeft.Y += (r.Height - dia - 1);
				pPath.AddArc(pTopLeft, 0, 90);
				pTopLeft.X -= (r.Width - dia - 1);
				pPath.AddArc(pTopLeft, 90, 90);
				pPath.CloseFigure();
			}
			/// <summary>
			/// Works like RoundedCornersPanel.FillRoundRect. Here it draws onto the bitmap's
			/// Graphics, whose page unit and smoothing stay set for the rest of paintGradient.
			/// </summary>
			private void FillRoundRect(Graphics pGraphics, 
							Brush pBrush, 
							Rectangle r, 
							Color border,
							int radius) //radius is the half of the diameter
			{
								int dia = 2 * radius;
								GraphicsUnit pUnit;
								pUnit = pGraphics.PageUnit;
								pGraphics.PageUnit = GraphicsUnit.Pixel;
								pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
								Pen pen = new Pen(border, 1.0f);
								pen.Alignment = PenAlignment.Center;
								GraphicsPath pGraphicsPath = new GraphicsPath();
								GetRoundRectPath(ref pGraphicsPath, r, dia);
								pGraphics.FillPath(pBrush, pGraphicsPath);
								pGraphics.DrawPath(pen, pGraphicsPath);
								pGraphics.PageUnit = pUnit;
								pen.Dispose();
								pGraphicsPath.Dispose();
			}

       
			/// <summary>
			/// The components container is disposed only on explicit disposal, not from a
			/// finalizer.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}

			
			#region Component Designer generated code
			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
			}
			#endregion	
    
	}
}
