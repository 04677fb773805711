// Stand-in for the PreviewLabs plug-in that TruckUI imports; nothing in it is used.
namespace PreviewLabs { }
