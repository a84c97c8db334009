namespace Solrania
{
	/// <summary>
	/// The share of a machine that one payload takes, in MachineSpec's units; Cores may be a
	/// fraction.
	/// </summary>
	public class PayloadQuota
	{
		public double Cores = 0d;
		public int MemoryMB = 0;
		public int StorageGB = 0;
		public int IOBandwidthMBps = 0;
		public int InetBandwidthMBps = 0;
		public PayloadQuota(double _cores=0d, int _memorymb=0, int _storagegb=0, int _iobandwidthmbps=0, int _inetbandwidthmbps=0) { Cores=_cores; MemoryMB=_memorymb; StorageGB=_storagegb; IOBandwidthMBps=_iobandwidthmbps; InetBandwidthMBps=_inetbandwidthmbps; }
	}
}
