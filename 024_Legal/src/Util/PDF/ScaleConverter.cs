/*
 * Converts between millimetres and PDF points with the fixed factor 2.835, close to 72/25.4; 238
 * mm becomes 674.73 points, and point2mm divides by the same factor to reverse it.
 */
namespace Legal.Util.PDF
{
    public static class ScaleConverter
    {
        public static System.Windows.Point mm2point(double mmPos_X, double mmPos_Y)
        {
            double point_X = mmPos_X * 2.835;
            double point_Y = mmPos_Y * 2.835;
            return new System.Windows.Point(point_X, point_Y);
        }

        public static System.Windows.Point point2mm(double Posmm_X, double Posmm_Y)
        {
            double mmPos_X = Posmm_X / 2.835;
            double mmPos_Y = Posmm_Y / 2.835;
            return new System.Windows.Point(mmPos_X, mmPos_Y);

        }
    }
}
