using BelneVel.KRCModel.Robot;

namespace BelneVel.KinematicsModel.Tests
{
    /// <summary>
    /// Changes a controller variable through the stand-in, as the running robot would.
    /// </summary>
    static class Controller
    {
        public static void Write(string name, string krlValue)
        {
            RobotImpl.Instance.KRLVariables.Write(name, krlValue);
        }
    }
}
