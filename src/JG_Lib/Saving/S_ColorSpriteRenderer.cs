/*
 * Saves and restores a sprite renderer's color. SerializableColor holds the four channels as plain
 * floats and converts implicitly to and from Color.
 */
using UnityEngine;
namespace JG_Lib.Saving
{
    public class SerializableColor
    {
        public float r;
        public float g;
        public float b;
        public float a;


        public SerializableColor() { }
        public SerializableColor(Color col)
        {
            this.r = col.r;
            this.g = col.g;
            this.b = col.b;
            this.a = col.a;
        }
        public SerializableColor(float x, float y, float z, float a)
        {
            this.r = x;
            this.g = y;
            this.b = z;
            this.a = a;
        }
        public SerializableColor(SerializableColor col)
        {
            this.r = col.r;
            this.g = col.g;
            this.b = col.b;
            this.a = col.a;
        }
        public static implicit operator SerializableColor(Color v3)
        {
            return new SerializableColor(v3);
        }

        public static implicit operator Color(SerializableColor v3)
        {
            return new Color(v3.r, v3.g, v3.b, v3.a);
        }

        public override string ToString()
        {
            // For example, opaque red prints as (1,0,0,1).
            return "("+r.ToString()+","+g.ToString()+","+b.ToString()+","+a.ToString()+")";
        }

    }

	public class S_ColorSpriteRenderer : SceneSavable
	{
		[SerializeField] SpriteRenderer sr;
		/// <summary>
		/// GetComponentInChildren also searches this object itself.
		/// </summary>
		protected override void Reset()
		{
			base.Reset();
			sr = GetComponentInChildren<SpriteRenderer>();
		}
		public override object CaptureState()
		{
			// With no renderer, nothing is saved.
			if (!sr)
				return null;
			return (SerializableColor)sr.color;
		}

		public override void RecoverState(object data)
		{
			SerializableColor col = FileSaver.JToObject<SerializableColor>(data);
			sr.color = col;
		}
	}

}
