// Stand-in for the CnControls plug-in (Unity on-screen controls): src/ only imports its namespace.
namespace CnControls { }
