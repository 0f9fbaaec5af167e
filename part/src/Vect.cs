/*
 * Integer X,Y pair for protobuf-net; the empty constructor lets the serializer create instances.
 */
using ProtoBuf;

[ProtoContract]
    public class Vect
    {
        [ProtoMember(1)]
        public int X;
        [ProtoMember(2)]
        public int Y;

        public Vect(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public Vect()
        {
        }
    }
