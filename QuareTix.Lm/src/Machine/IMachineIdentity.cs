/*
 * Declares four string getters for CPU, disk, machine GUID and BIOS identifiers.
 */
namespace Machine
{
	internal interface IMachineIdentity
	{
		string GetCpuId();

		string GetDiskId();

		string MachineGuid();

		string GetBiosId();
	}
}
