/*
 * Plain data holders: a numbered field object with an X, Y position, and one user's score for one
 * stage.
 */
namespace Pinball.Network
{
    public class FieldObject
    {
        public int Num { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class UserScoreRequest
    {
        public int UserId { get; set; }
        public int Stage { get; set; }
        public int Score { get; set; }
    }
}
