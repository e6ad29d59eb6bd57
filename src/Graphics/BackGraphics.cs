/*
 * Grows ink-style trees and blots into an offscreen render target whose contents build up from
 * frame to frame. The constructor and Start seed three root trees at the centre. Each Iter call
 * then moves every tree forward one step through Iter2, which may spawn short side branches as
 * extra trees, and it creates, recycles and redraws up to six Blots. Segments are queued as qu
 * records, taken one at a time into a tree's CurrentST, and stamped by DrawLine. Coordinates stay
 * unscaled and are stretched about the centre by Multiple only when drawn.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Android.Graphics;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Opengl;


namespace VALRABEX.Graphics
{   
    /// <summary>
    /// One growing segment: its current position, heading in degrees, start width, number of steps
    /// to run, a parent value used to limit branching, and a pen index passed through to DrawLine.
    /// </summary>
    public class qu
    {
        public float x, y;
        public float anglT;
        public float nw;
        public int length;
        public int parent;
        public int pIndex;


        public qu(float X, float Y, float Angle, float nWidth, int Length, int Parent)
        {
            x = X;
            y = Y; anglT = Angle; nw = nWidth; length = Length; parent = Parent;
        }
    }

    public class background
    {
        private Random rnd;
        private int Alph;
        private GraphicsDevice graphDev;
        private RenderTarget2D backTex;
        private SpriteBatch spriteBatch;
        private Texture2D pen;
        private Texture2D[] brushes;
        private Vector2 _center;
        private List<tree> Trees;
        private List<Blot> Blots;
        private Textures txCol;
        private int cI;
        private bool isPlaying = true;
        private float Multiple = 1;        

        private int[] colOffset = new int[4] { 60, 60, 120, 120 };
        public background(GraphicsDevice GD, Vector2 Center, Textures txCollect)
        {
            graphDev = GD;
            spriteBatch = new SpriteBatch(GD);
            backTex = new RenderTarget2D(graphDev.Width, graphDev.Height);
            txCol = txCollect;
            rnd = new Random(DateTime.Now.Millisecond);
            pen = txCollect.GetTexture("Pen3");

            Blots = new List<Blot>();
            brushes = new Texture2D[6];

            brushes[0] = txCollect.GetTexture("ink0");
            brushes[1] = txCollect.GetTexture("ink1");
            brushes[2] = txCollect.GetTexture("ink2");
            brushes[3] = txCollect.GetTexture("ink3");
            brushes[4] = txCollect.GetTexture("ink4");
            brushes[5] = txCollect.GetTexture("ink5");
            
            // Scales drawing to the screen area relative to 216000 pixels; for example, a 720x1200
            // screen gives sqrt(864000/216000) = 2.
            Multiple=(float)Math.Sqrt((GD.Width*GD.Height)/216000.0);
            // Clears the target to transparent once here, because Iter never clears it and strokes
            // pile up across frames.
            graphDev.SetRenderTarget(backTex);
            graphDev.Clear(new Android.Graphics.Color(0, 0, 0, 0));
            graphDev.SetRenderTarget(null);



            _center = Center;
            Trees = new List<tree>();
            // The first three trees are the permanent roots: Iter only removes trees at index 3
            // and above, and Iter2 restarts these three when they run out of segments.
            Trees.Add(new tree());
            Trees.Add(new tree());
            Trees.Add(new tree());
        }

        /// <summary>
        /// Unlike Restart, this does not call Start, so the roots are seeded by StartTree at random
        /// headings once Iter2 finds them with no segment.
        /// </summary>
        public void Clear()
        {
            Trees.Clear();
            // Resizes the target to the device's current size before clearing it.
            backTex.ChangeSize(graphDev.Width, graphDev.Height);
            graphDev.SetRenderTarget(backTex);
            graphDev.Clear(new Android.Graphics.Color(0, 0, 0, 0));
            graphDev.SetRenderTarget(null);
            Trees.Add(new tree());
            Trees.Add(new tree());
            Trees.Add(new tree());
        }

        public void Restart(Vector2 Center)
        {
            Trees.Clear();
            backTex.ChangeSize(graphDev.Width, graphDev.Height);
            graphDev.SetRenderTarget(backTex);
            graphDev.Clear(new Android.Graphics.Color(0, 0, 0, 0));
            graphDev.SetRenderTarget(null);



            _center = Center;
            Trees.Add(new tree());
            Trees.Add(new tree());
            Trees.Add(new tree());
            Start();
        }

        public void Start()
        {
            int[] Angles = new int[3] {90,150,210 };
            isPlaying = true;
            for (int i = 0; i < Trees.Count; i++)
            {                
                Trees[i].ques.Clear();                
                // Root segment with heading 90, 150 or 210, start width H/7 and between 20 and
                // H/7+19 steps; for H=1200 that is width 171 and 20 to 190 steps. A parent of -1
                // marks a root.
                qu q= new qu(_center.X, _center.Y, Angles[i%Angles.Length], graphDev.Height/7, rnd.Next(graphDev.Height/7)+20, -1);
                Trees[i].CurCol = GenerateColor();
                Trees[i].ques.Enqueue(q);
            }
        }
        public void Stop()
        {
            isPlaying = false;
        }
        private void StartTree(tree Tree)
        {                        
            Tree.ques.Clear();
            // Same as the roots in Start, but with a random heading from 0 to 359.
            qu q = new qu(_center.X, _center.Y, rnd.Next(360), graphDev.Height/7, rnd.Next(graphDev.Height/7) + 20, -1);
            Tree.CurCol = GenerateColor();
            Tree.ques.Enqueue(q);
        }

        private Android.Graphics.Color GenerateColor()
        {
            return Android.Graphics.Color.White;
        }
        /// <summary>
        /// Each branch becomes its own tree appended after the roots with one queued segment, so
        /// Iter can drop it once that segment is drawn.
        /// </summary>
        private void NewTree(Vector2 Coords, Android.Graphics.Color color, float Angle, float Width, int Length, int Parent, int Limit, int pIndex)
        {
            Trees.Add(new tree());
            tree Tree = Trees.Last();
            Tree.limit = Limit;                                    
            Tree.ques.Clear();            
            qu q= new qu(Coords.X, Coords.Y, Angle, Width, Length, Parent);
            q.pIndex = pIndex;
            Tree.CurCol = color;            
            Tree.ques.Enqueue(q);
        }
        public void Iter()
        {
            if (!isPlaying)
                return;
            for (int i=0;i<Blots.Count();i++)
            {
                // A blot past its lifetime is reused in place with a new brush, position, size and
                // angle rather than replaced.
                if (Blots[i].i >= Blots[i].LifeTime)
                {
                    int numPic = rnd.Next(brushes.Length);
                    // Gives a size from 0.30 up to 0.80.
                    float size = (float)(rnd.NextDouble() * 0.5 + 0.30);
                    int X = rnd.Next(graphDev.Width);
                    int Y = rnd.Next(graphDev.Height);                    
                    Blots[i].New(numPic, new Vector2(X,Y),size,rnd.Next(360),GenerateColor(), txCol);
                }
                Blots[i].Iter();
            }
            // At most one blot is added per call, so the pool fills to six over six frames.
            if (Blots.Count<6)
            {
                int numPic = rnd.Next(brushes.Length);
                float size = (float)(rnd.NextDouble() * 0.5 + 0.30);
                int X = rnd.Next(graphDev.Width);
                int Y = rnd.Next(graphDev.Height);
                Blots.Add(new Blot(graphDev, spriteBatch, numPic, new Vector2(X, Y), size, rnd.Next(360), GenerateColor(), txCol));
            }
            //Render=============
            graphDev.SetRenderTarget(backTex);
            spriteBatch.Begin(bFactors.sAlpha, bFactors.one_minus_sAlpha);
            spriteBatch.Begin(bFactors.one, bFactors.one_minus_sAlpha, bFactors.one, bFactors.one);
            for (int i=0;i< Trees.Count;i++)
            {
                // The index test spares the roots, and decrementing i after RemoveAt keeps the
                // following tree from being skipped.
                if (i>2 && (Trees[i].CurrentST == null && Trees[i].ques.Count==0))
                {
                    Trees.RemoveAt(i);
                    i--;
                }
                else
                    Iter2(Trees[i]);
            }
            spriteBatch.Begin(bFactors.sAlpha, bFactors.one_minus_sAlpha, bFactors.one, bFactors.one);
            for (int i = 0; i < Blots.Count(); i++)
            {                
                int numPic = Blots[i].numPic;
                // The rectangle is half the brush size times blot size and Multiple; a 200 px
                // brush with size 0.5 and Multiple 2 gives 100.
                int sX = (int)(brushes[numPic].Width  * Blots[i].size * Multiple / 2);
                int sY = (int)(brushes[numPic].Height * Blots[i].size * Multiple / 2);
                spriteBatch.Draw(Blots[i].resTex, new Rectangle((int)Blots[i].coords.X, (int)Blots[i].coords.Y, sX, sY),null, Blots[i].color,Blots[i].angle,Blots[i].resTex.p11);
            }           
            graphDev.SetRenderTarget(null);
            Alph = (Alph + 1) % 6;
        }

        private bool Iter2(tree Tree)
        {
            // With no active segment, the tree takes the next one from its queue and resets its
            // step counter.
            if (Tree.CurrentST == null)
            {
                if (Tree.ques.Count > 0)
                {
                    Tree.CurrentST = Tree.ques.Dequeue();
                    Tree.len = 0;
                }
                else {
                    // Finished roots restart, while finished branches return false and are removed
                    // by Iter on a later frame.
                    if (Trees.IndexOf(Tree) < 3)
                        StartTree(Tree);
                    return false;
                }
            }
            float rad = (float)(Tree.CurrentST.anglT / 180.0f * System.Math.PI);
            // Each step advances 15 unscaled units along the current heading.
            Vector2 curr = new Vector2((float)Math.Cos(rad) * 15, (float)Math.Sin(rad) * 15);
            // On every sixth step (i cycles 0 to 5) a new turn of 3 to 32 degrees, left or right,
            // is chosen and added to the heading each step, which bends the stroke.
            if (Tree.i == 0)
            {
                int amin = 30;
                int mnAng = 3;
                Tree.angl = (rnd.Next(amin) + mnAng) * (rnd.Next(2) == 0 ? 1 : -1);
            }
            // Width tapers linearly from nw down to 3 over the segment; with nw=100 and length 50
            // it is 100 at step 0, 51.5 at step 25 and about 4.9 at step 49.
            float curWidth = (1.0f - (float)Tree.len / Tree.CurrentST.length) * (Tree.CurrentST.nw - 3) + 3;
            float nextWidth = (1.0f - (float)(Tree.len + 1) / Tree.CurrentST.length) * (Tree.CurrentST.nw - 3) + 3;
            // Branches on 39 of 500 outcomes (values 231 to 269), about 7.8%. New branches get
            // parent -1 and limit 0, so -1+1<0 fails and they never branch again.
            if (Tree.CurrentST.parent + 1 < Tree.limit && curWidth > 1 && Math.Abs(rnd.Next(500) - 250) < 20)
            {
                // Branches start only while the unscaled position is inside the screen.
                if (Tree.CurrentST.x > 0 && Tree.CurrentST.y > 0 && Tree.CurrentST.x < graphDev.Width && Tree.CurrentST.y < graphDev.Height)
                    NewTree(new Vector2(Tree.CurrentST.x, Tree.CurrentST.y), Tree.CurCol, Tree.CurrentST.anglT + (rnd.Next(55) + 5) * (rnd.Next(2) == 0 ? 1 : -1), curWidth / 2, rnd.Next(30) + 10, -1, 0, 0);
            }
            // Both endpoints are scaled about the centre, so the picture grows with Multiple while
            // staying centred.
            float tX1 = (Tree.CurrentST.x-_center.X)*Multiple+_center.X;
            float tY1 = (Tree.CurrentST.y - _center.Y) * Multiple + _center.Y;
            float tX2 = (Tree.CurrentST.x+curr.X - _center.X) * Multiple + _center.X;
            float tY2 = (Tree.CurrentST.y + curr.Y - _center.Y) * Multiple + _center.Y;
            DrawLine(Tree.CurrentST.pIndex, tX1, tY1, tX2, tY2, Tree.CurCol, curWidth*Multiple, nextWidth*Multiple,rad);


            Tree.CurrentST.x += curr.X;
            Tree.CurrentST.y += curr.Y;
            Tree.CurrentST.anglT = (Tree.CurrentST.anglT + Tree.angl)%360;
            Tree.i = (Tree.i + 1) % 6;
            Tree.len++;
            // When the step count reaches the segment length, CurrentST is cleared so the next
            // call dequeues or restarts.
            if (Tree.len == Tree.CurrentST.length)
                Tree.CurrentST = null;
            return true;
        }

        private void DrawLine(int pIndex, float x1, float y1, float x2, float y2, Android.Graphics.Color col, float width, float width2, float angl)
        {
            float x = x1, y = y1;

            
            Vector2 norm = new Vector2(x2 - x1, y2 - y1);
            // Count is the line length in pixels, used as the budget for stamps.
            int Count = (int)Math.Round(norm.Length());
            norm = norm.Normalize();
            // Width change per pixel; j advances with the pixels walked, so the stamp width moves
            // from width toward width2 along the line.
            float dlt = (width2 - width) / Count;
            int j = 0;int h = 2;
            // Stamps the pen every 2 pixels and runs at least once; a 30-pixel line gets stamps at
            // 0, 2, ... 28, which is 15 stamps.
            do
            {
                int t = (int)(width + dlt * j);
                
                spriteBatch.Draw(pen,new Rectangle((int)x, (int)y, t, t), null, col, angl,pen.p11);

                x += norm.X * h;
                y += norm.Y * h;
                Count -= h;
                j += h;
            } while (Count>0);
        }

        /// <summary>
        /// Exposes the accumulated target for drawing to the screen.
        /// </summary>
        public RenderTarget2D resTex{
            get {  return backTex; }
                }
    

        /// <summary>
        /// Empties the tree queues, then releases the pen, the target and each brush texture.
        /// </summary>
        public void Release()
        {
            for (int i=0;i<Trees.Count();i++)
                Trees[i].ques.Clear();
            Trees.Clear();
            pen.Release();
            backTex.Release();
            for (int i = 0; i < brushes.Count(); i++)
                brushes[i].Release();
        }
        
    }
}
