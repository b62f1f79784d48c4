// Stand-in for the host framework's device brick (DD.SysDev.Architecture): it owns the parameters model.
using ParametersManager;

namespace DD.SysDev.Architecture
{
    public interface IDeviceBrick
    {
        ModelManager ParametersManager { get; }
    }

    public class DeviceBrick : IDeviceBrick
    {
        public DeviceBrick(ModelManager oParametersManager)
        {
            ParametersManager = oParametersManager;
        }

        public ModelManager ParametersManager { get; }
    }
}
