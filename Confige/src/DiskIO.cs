namespace DiskIO { }
