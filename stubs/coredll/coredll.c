/* Stand-in for CreateProcess and CloseHandle of coredll, the device's system library: prints the
   program and the command line it is asked to start, and reports success. Built into
   libcoredll.so beside NSContactsBackup.exe. */
#include <stdio.h>

int CreateProcess(const char *name, const char *cmdLine, void *processAttr, void *threadAttr,
		int inheritHandles, int creationFlags, void *environment, void *currentDir,
		unsigned char *si, void *pi)
{
	printf("CreateProcess: %s %s\n", name, cmdLine);
	fflush(stdout);
	return 1;
}

int CloseHandle(int handle)
{
	return 1;
}
