// HidDpiHardwareService.cs imports this namespace of the host program but uses nothing in it.
namespace Zalvazo.Interfaces
{
}
