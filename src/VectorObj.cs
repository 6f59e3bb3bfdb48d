using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System;
using System.IO;
using System.Collections.Generic;


namespace Jalletro
{
    // There is no way this belongs as an Entity, but its an easy way to
    // get an update cycle 
    class VectorObj : Entity
    {
        class Geometry
        {
            private List<Vector2> mVectorList;

            public List<Vector2> VectorList
            {
                get { return mVectorList; }
                set { mVectorList = value; }
            }

            public Geometry()
            {
                mVectorList = new List<Vector2>();
            }

            public void AddGeometry(Vector2 vertex)
            {
                mVectorList.Add(vertex);
            }

            public int GetGeomCount()
            {
                return mVectorList.Count;
            }
        }
                
        protected float mWiggleTimer;
        protected int mSeed;
        protected float mSegmentSpacing;
        protected float mRandomRadius;
        protected float mLineWidth;
        private float mRadiusScale;

        private List<Geometry> mGeomList;
        private float mScale;

        public VectorObj(World world)
            : base(world)
        {
            mGeomList = new List<Geometry>();

            mSeed = GameSys.Instance.GetRandom(0, 1000);
            mSegmentSpacing = 6;
            mRandomRadius = 2;
            mLineWidth = 5;
            mWiggleTimer = 0.0f;
            mScale = 1.0f;
            mRadiusScale = 1.0f;
        }

        public void ScaleRadius(float scale)
        {
            mRadiusScale = scale;
        }

        public void LoadFromAsc(string relPath)
        {
            string absPath = Path.Combine(StorageContainer.TitleLocation, relPath);
            FileStream fs = File.Open(absPath, FileMode.Open, FileAccess.Read);
            TextReader text = new StreamReader(fs);
            #if WINDOWS
            char split = ' ';
            #else
            char split = '|';
            #endif
            Geometry geom = new Geometry();

            try
            {

                while (true)
                {
                    string s = text.ReadLine();

                    string[] values = s.Split(split);
                    if (values.Length == 1)
                    {
                        if (values[0].Trim() == "BLANK")
                        {
                            if (geom.GetGeomCount() > 0)
                            {
                                mGeomList.Add(geom);
                            }
                            geom = new Geometry();
                        }
                    }
                    else if (values.Length == 3)
                    {
                        int x = Convert.ToInt32(values[0].Trim());
                        int y = Convert.ToInt32(values[1].Trim());
                        int z = Convert.ToInt32(values[2].Trim());
                        float xf = x / 32768.0f;
                        float yf = y / 32768.0f;
                        geom.AddGeometry(new Vector2(xf,yf));
                    }
                }
            }
            catch
            {

            }
            text.Close();

            if (geom.GetGeomCount() > 0)
            {
                mGeomList.Add(geom);
            }

        }
                    
        public override void Update(float elapsedTime)
        {
            mWiggleTimer += elapsedTime;
            if (mWiggleTimer > 0.07f)
            {
                mWiggleTimer = 0.0f;
                GameSys.Instance.SeedRandom(DateTime.Now.Millisecond);
                mSeed = GameSys.Instance.GetRandom(0, 1000);
            }
        }

        public override void Draw(GfxMan gfxMan)
        {
            Draw(gfxMan, Position, mScale);
        }

        public override bool IsDestructableEnemy()
        {
            return false;
        }

        public override string GetEntityType()
        {
            return "VectorObj";
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }

        private void Draw(GfxMan gfxMan, Vector2 pos, float scale)
        {

            foreach (Geometry geom in mGeomList)
            {
                Draw(geom, gfxMan, pos, scale);
            }
        }

        private void Draw(Geometry geom, GfxMan gfxMan, Vector2 pos, float scale)
        {
            Vector2 lastV = geom.VectorList[0];
            GfxEffects.DrawLineBoltBegin(mSeed);
            for (int i = 1; i < geom.VectorList.Count; i++)
            {
                Vector2 v1 = new Vector2(lastV.X, lastV.Y);
                Vector2 v2 = new Vector2(geom.VectorList[i].X, geom.VectorList[i].Y);
                v1 *= scale;
                v2 *= scale;
                v1 += pos;
                v2 += pos;

                if (v1.X > -0.5f && v2.X > -5.0f)
                {
                    GfxEffects.DrawLineBoltFixed(gfxMan, v1, v2, mLineWidth, Color.Black,
                    mSegmentSpacing, mRandomRadius * mRadiusScale);
                }
                lastV = geom.VectorList[i];
            }

        }

        public float Scale
        {
            get { return mScale; }
            set { mScale = value; }
        }
    }
}
