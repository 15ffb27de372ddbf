/* Stand-in for the iOS device: the four functions that src/InterfaceIphone.cs binds, each
   printing its arguments. */
#include <stdio.h>

static void print_call(const char *name, const char *a, const char *b, const char *c)
{
    printf("%s(%s, %s%s%s)\n", name, a ? a : "null", b ? b : "null", c ? ", " : "", c ? c : "");
    fflush(stdout);
}

void _IOSThirdSavePhotos(const char *strPath, const char *strFileName)
{
    print_call("_IOSThirdSavePhotos", strPath, strFileName, NULL);
}

void _IOSThirdShareSDKShareProcess(const char *strPath, const char *strTitle)
{
    print_call("_IOSThirdShareSDKShareProcess", strPath, strTitle, NULL);
}

void _ShowOkayAlter(const char *strTitle, const char *strMessage)
{
    print_call("_ShowOkayAlter", strTitle, strMessage, NULL);
}

void _ShowOkayCancelAlter(const char *strTitle, const char *strMessage, const char *strCallback)
{
    print_call("_ShowOkayCancelAlter", strTitle, strMessage, strCallback);
}
