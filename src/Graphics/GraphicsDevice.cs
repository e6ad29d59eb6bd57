using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Opengl;

namespace VALRABEX.Graphics
{
	/// <summary>
	/// Экран и общее состояние OpenGL ES 2.0: текущая цель отрисовки, шейдеры, квадрат вершин, шрифты.
	/// </summary>
	public class GraphicsDevice
	{
		public int Width { get; set; }
		public int Height { get; set; }

		/// <summary>
		/// Точек на дюйм по горизонтали
		/// </summary>
		public float dpi { get; private set; }

		/// <summary>
		/// Высота основного шрифта в пикселях (задаётся в Resize)
		/// </summary>
		public float fontSize { get; private set; }

		public Typeface Handy;
		public Typeface Arctica;

		/// <summary>
		/// Стрелка после текста-ссылки
		/// </summary>
		public Bitmap link;

		public Context Context;

		// Устройство с текущим контекстом GL
		internal static GraphicsDevice Current;

		RenderTarget2D target;
		int viewportWidth = -1, viewportHeight = -1;

		internal shader spriteShader;
		internal shader blotShader;
		internal int blotParamHandle;
		int quadBuffer;
		int usedProgram = -1;
		int blendSrcRGB = -1, blendDstRGB = -1, blendSrcA = -1, blendDstA = -1;

		public GraphicsDevice(global::MusicNote.MainActivity context, Core.ContentManager content, int width, int height)
		{
			Context = context;
			Width = width;
			Height = height;
			dpi = context.Resources.DisplayMetrics.Xdpi;
			Current = this;

			Handy = Typeface.Create("Handy", TypefaceStyle.Normal);
			Arctica = Typeface.Create("Arctica", TypefaceStyle.Normal);
			using (Stream s = content.GetAsset.Open("Textures/link.png"))
				link = BitmapFactory.DecodeStream(s);

			float diagonal = (float)Math.Sqrt(Math.Pow(Width / dpi, 2) + Math.Pow(Height / dpi, 2));
			Resize(diagonal * 1.75f);
		}

		/// <summary>
		/// Размер шрифта в пунктах (1/72 дюйма): MusicNote передаёт диагональ экрана в дюймах * 1.75,
		/// так что шрифт занимает постоянную долю экрана (диагональ в пикселях / 41)
		/// </summary>
		public void Resize(float size)
		{
			fontSize = size * dpi / 72f;
		}

		/// <summary>
		/// Удаляет имена GL; 0 = нет
		/// </summary>
		internal static void Delete(int texture, int framebuffer)
		{
			if (framebuffer != 0)
			{
				if (Current.target != null && Current.target.fbo == framebuffer)
				{
					Current.target = null;
					Current.BindTarget();
				}
				GLES20.GlDeleteFramebuffers(1, new[] { framebuffer }, 0);
			}
			if (texture != 0)
				GLES20.GlDeleteTextures(1, new[] { texture }, 0);
		}

		/// <summary>
		/// Цель отрисовки: текстура-фреймбуфер или null = экран. Область вывода = размер цели.
		/// </summary>
		public void SetRenderTarget(RenderTarget2D renderTarget)
		{
			target = renderTarget;
			BindTarget();
		}

		/// <summary>
		/// Назад на экран после отрисовки в текстуру
		/// </summary>
		public void SetSecondRenderTarget()
		{
			SetRenderTarget(null);
		}

		internal void BindTarget()
		{
			GLES20.GlBindFramebuffer(GLES20.GlFramebuffer, target == null ? 0 : target.fbo);
			viewportWidth = -1;
			FitViewport();
		}

		/// <summary>
		/// Область вывода = размер текущей цели (экран мог смениться, текстура могла сменить размер)
		/// </summary>
		internal void FitViewport()
		{
			if (viewportWidth == TargetWidth && viewportHeight == TargetHeight)
				return;
			viewportWidth = TargetWidth;
			viewportHeight = TargetHeight;
			GLES20.GlViewport(0, 0, viewportWidth, viewportHeight);
		}

		internal RenderTarget2D Target
		{
			get { return target; }
		}

		public void Clear(Color color)
		{
			GLES20.GlClearColor(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
			GLES20.GlClear(GLES20.GlColorBufferBit);
		}

		// ---- состояние для SpriteBatch ----

		const string vertexSource =
			"uniform mat4 uMVPMatrix;\n" +
			"uniform vec4 uTexRect;\n" +
			"attribute vec2 aPosition;\n" +
			"varying vec2 vTexCoord;\n" +
			"void main()\n" +
			"{\n" +
			"	vTexCoord = uTexRect.xy + aPosition * uTexRect.zw;\n" +
			"	gl_Position = uMVPMatrix * vec4(aPosition, 0.0, 1.0);\n" +
			"}\n";

		const string spriteFragmentSource =
			"precision mediump float;\n" +
			"uniform sampler2D uTexture;\n" +
			"uniform vec4 uColor;\n" +
			"varying vec2 vTexCoord;\n" +
			"void main()\n" +
			"{\n" +
			"	gl_FragColor = texture2D(uTexture, vTexCoord) * uColor;\n" +
			"}\n";

		// Порог и контраст по альфе (x = порог, y = контраст): пятно растекается по мере падения порога.
		// Цвет текстуры (с умноженной альфой) восстанавливается и выводится с новой альфой как есть, как для Begin()
		const string blotFragmentSource =
			"precision mediump float;\n" +
			"uniform sampler2D uTexture;\n" +
			"uniform vec4 uColor;\n" +
			"uniform vec2 uAlphaParams;\n" +
			"varying vec2 vTexCoord;\n" +
			"void main()\n" +
			"{\n" +
			"	vec4 t = texture2D(uTexture, vTexCoord);\n" +
			"	float a = clamp((t.a - uAlphaParams.x) * uAlphaParams.y, 0.0, 1.0);\n" +
			"	vec3 rgb = t.a > 0.0 ? t.rgb / t.a : vec3(0.0);\n" +
			"	gl_FragColor = vec4(rgb, a) * uColor;\n" +
			"}\n";

		static readonly float[] quad = { 0, 0, 1, 0, 0, 1, 1, 1 };

		internal void PrepareDrawing()
		{
			if (quadBuffer != 0)
				return;
			spriteShader = MakeShader(vertexSource, spriteFragmentSource);
			blotShader = MakeShader(vertexSource, blotFragmentSource);
			blotParamHandle = GLES20.GlGetUniformLocation(blotShader.prog, "uAlphaParams");

			int[] names = new int[1];
			GLES20.GlGenBuffers(1, names, 0);
			quadBuffer = names[0];
			GLES20.GlBindBuffer(GLES20.GlArrayBuffer, quadBuffer);
			GLES20.GlBufferData(GLES20.GlArrayBuffer, quad.Length * 4, quad, GLES20.GlStaticDraw);
			GLES20.GlEnable(GLES20.GlBlend);
			GLES20.GlActiveTexture(GLES20.GlTexture0);
		}

		static shader MakeShader(string vertex, string fragment)
		{
			shader sh = new shader();
			int vs = Compile(GLES20.GlVertexShader, vertex);
			int fs = Compile(GLES20.GlFragmentShader, fragment);
			sh.prog = GLES20.GlCreateProgram();
			GLES20.GlAttachShader(sh.prog, vs);
			GLES20.GlAttachShader(sh.prog, fs);
			GLES20.GlLinkProgram(sh.prog);
			GLES20.GlDeleteShader(vs);
			GLES20.GlDeleteShader(fs);

			sh.mMVPMatrixHandle = GLES20.GlGetUniformLocation(sh.prog, "uMVPMatrix");
			sh.mColorHandle = GLES20.GlGetUniformLocation(sh.prog, "uColor");
			sh.mCoordHandle = GLES20.GlGetAttribLocation(sh.prog, "aPosition");
			sh.textureUniform = GLES20.GlGetUniformLocation(sh.prog, "uTexture");
			sh.texCoordUniform = GLES20.GlGetUniformLocation(sh.prog, "uTexRect");
			return sh;
		}

		static int Compile(int type, string source)
		{
			int s = GLES20.GlCreateShader(type);
			GLES20.GlShaderSource(s, source);
			GLES20.GlCompileShader(s);
			return s;
		}

		internal void UseShader(shader sh)
		{
			if (usedProgram == sh.prog)
				return;
			usedProgram = sh.prog;
			GLES20.GlUseProgram(sh.prog);
			GLES20.GlBindBuffer(GLES20.GlArrayBuffer, quadBuffer);
			GLES20.GlVertexAttribPointer(sh.mCoordHandle, 2, GLES20.GlFloat, false, 0, 0);
			GLES20.GlEnableVertexAttribArray(sh.mCoordHandle);
			GLES20.GlUniform1i(sh.textureUniform, 0);
		}

		internal void SetBlend(int srcRGB, int dstRGB, int srcA, int dstA)
		{
			if (srcRGB == blendSrcRGB && dstRGB == blendDstRGB && srcA == blendSrcA && dstA == blendDstA)
				return;
			blendSrcRGB = srcRGB;
			blendDstRGB = dstRGB;
			blendSrcA = srcA;
			blendDstA = dstA;
			GLES20.GlBlendFuncSeparate(srcRGB, dstRGB, srcA, dstA);
		}

		/// <summary>
		/// Размер области вывода текущей цели
		/// </summary>
		internal int TargetWidth
		{
			get { return target == null ? Width : target.Width; }
		}

		internal int TargetHeight
		{
			get { return target == null ? Height : target.Height; }
		}
	}
}
