// Stand-in for Unity's Random: System.Random behind Range (int: max excluded).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static int Range(int min, int max) => min < max ? s_Rng.Next(min, max) : min;
    }
}
