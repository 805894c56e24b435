/* Stand-in for user32.dll and kernel32.dll on Linux: the desktop, process, keyboard-hook and
 * window-position calls the browser imports (WinAPI/PandaDesktop.cs, WinAPI/Shortcuts.cs).
 * Mono reaches it through the dllmaps in the program's App.config.
 * Build: gcc -shared -fPIC -o libwinapi.so winapi.c */
#define _GNU_SOURCE
#include <spawn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <sys/wait.h>
#include <unistd.h>

#define DEFAULT_DESKTOP 1
#define EXTRA_DESKTOP 2
#define STILL_ACTIVE 259

extern char **environ;

typedef struct
{
    intptr_t hProcess;
    intptr_t hThread;
    int32_t dwProcessId;
    int32_t dwThreadId;
} PROCESS_INFORMATION;

typedef struct
{
    pid_t pid;
    int done;
    int code;
} Child;

static char *desktopName;
/* Handles to the extra desktop are EXTRA_DESKTOP + i for each bit i set here: CreateDesktop and
 * OpenDesktop give the next free one, and the desktop goes with its last handle. */
static uint32_t desktopHandles;
static Child *children;
static size_t childCount;
static void *hookProc;

/* Desktops: one default desktop and at most one extra, named one. */

static intptr_t newDesktopHandle(void)
{
    int i = 0;
    while (i < 32 && (desktopHandles >> i & 1))
    {
        i++;
    }
    if (i == 32)
    {
        return 0;
    }
    desktopHandles |= 1u << i;
    return EXTRA_DESKTOP + i;
}

static int isExtraDesktopHandle(intptr_t desktop)
{
    return desktop >= EXTRA_DESKTOP && desktop < EXTRA_DESKTOP + 32 && (desktopHandles >> (desktop - EXTRA_DESKTOP) & 1);
}

int GetCurrentThreadId(void)
{
    return (int)syscall(SYS_gettid);
}

intptr_t GetThreadDesktop(int threadId)
{
    return DEFAULT_DESKTOP;
}

intptr_t CreateDesktop(const char *name, void *device, void *devmode, int flags, uint32_t access, void *sa)
{
    if (name == NULL)
    {
        return 0;
    }
    if (desktopName == NULL || strcmp(name, desktopName) != 0)
    {
        free(desktopName);
        desktopName = strdup(name);
        desktopHandles = 0;
    }
    return newDesktopHandle();
}

intptr_t OpenDesktop(const char *name, uint32_t flags, int inherit, uint32_t access)
{
    return (desktopName != NULL && name != NULL && strcmp(name, desktopName) == 0) ? newDesktopHandle() : 0;
}

static int isOpenDesktop(intptr_t desktop)
{
    return desktop == DEFAULT_DESKTOP || isExtraDesktopHandle(desktop);
}

int SwitchDesktop(intptr_t desktop)
{
    return isOpenDesktop(desktop);
}

int SetThreadDesktop(intptr_t desktop)
{
    return isOpenDesktop(desktop);
}

int CloseDesktop(intptr_t desktop)
{
    if (!isExtraDesktopHandle(desktop))
    {
        return 0;
    }
    desktopHandles &= ~(1u << (desktop - EXTRA_DESKTOP));
    if (desktopHandles == 0)
    {
        free(desktopName);
        desktopName = NULL;
    }
    return 1;
}

/* Processes: the command line's arguments are split by the Windows rules and the application
 * runs under the mono runtime that runs this process. The process id is the handle. */

int CreateProcess(const char *appName, const char *cmdLine, void *processAttributes, void *threadAttributes,
    int inheritHandles, int creationFlags, void *environment, const char *currentDirectory, void *startupInfo,
    PROCESS_INFORMATION *info)
{
    char mono[4096];
    ssize_t monoLength = readlink("/proc/self/exe", mono, sizeof(mono) - 1);
    size_t length = strlen(cmdLine);
    char **argv = malloc((length / 2 + 4) * sizeof(char *));
    char *out = malloc(2 * length + 2);
    char *buffer = out;
    const char *p = cmdLine;
    size_t argc = 0;
    Child *grown = realloc(children, (childCount + 1) * sizeof(Child));
    pid_t pid;
    int error;

    if (grown != NULL)
    {
        children = grown;
    }
    if (monoLength < 0 || argv == NULL || out == NULL || grown == NULL)
    {
        free(argv);
        free(buffer);
        return 0;
    }
    mono[monoLength] = '\0';
    argv[argc++] = mono;
    argv[argc++] = (char *)appName;

    /* argv[0] is dropped: a quoted one ends at the next quote, a plain one at white space. */
    if (*p == '"')
    {
        p = strchr(p + 1, '"');
        p = (p == NULL) ? cmdLine + length : p + 1;
    }
    else
    {
        p += strcspn(p, " \t");
    }

    for (;;)
    {
        int quoted = 0;
        p += strspn(p, " \t");
        if (*p == '\0')
        {
            break;
        }
        argv[argc++] = out;
        while (*p != '\0' && (quoted || (*p != ' ' && *p != '\t')))
        {
            if (*p == '\\')
            {
                /* Backslashes are literal unless a quote follows: then each pair gives one
                 * backslash, and an odd one left over makes the quote literal. */
                size_t count = strspn(p, "\\");
                p += count;
                if (*p == '"')
                {
                    memset(out, '\\', count / 2);
                    out += count / 2;
                    if (count % 2 == 1)
                    {
                        *out++ = *p++;
                    }
                }
                else
                {
                    memset(out, '\\', count);
                    out += count;
                }
            }
            else if (*p == '"')
            {
                quoted = !quoted;
                p++;
            }
            else
            {
                *out++ = *p++;
            }
        }
        *out++ = '\0';
    }
    argv[argc] = NULL;

    error = posix_spawn(&pid, mono, NULL, NULL, argv, environ);
    free(argv);
    free(buffer);
    if (error != 0)
    {
        return 0;
    }

    children[childCount].pid = pid;
    children[childCount].done = 0;
    childCount++;
    info->hProcess = pid;
    info->hThread = 0;
    info->dwProcessId = pid;
    info->dwThreadId = pid;
    return 1;
}

int GetExitCodeProcess(intptr_t process, intptr_t *exitCode)
{
    for (size_t i = 0; i < childCount; i++)
    {
        Child *child = &children[i];
        if (child->pid != process)
        {
            continue;
        }
        if (!child->done)
        {
            int status;
            pid_t result = waitpid(child->pid, &status, WNOHANG);
            if (result == 0)
            {
                *exitCode = STILL_ACTIVE;
                return 1;
            }
            if (result != child->pid)
            {
                return 0;
            }
            child->done = 1;
            if (WIFEXITED(status))
            {
                /* Exit(-1) arrives as 255; Windows reports it as -1. */
                child->code = (WEXITSTATUS(status) == 255) ? -1 : WEXITSTATUS(status);
            }
            else
            {
                child->code = 128 + WTERMSIG(status);
            }
        }
        *exitCode = child->code;
        return 1;
    }
    return 0;
}

/* A process handle is closed once: the process runs on, and GetExitCodeProcess no longer knows it. */
int CloseHandle(intptr_t handle)
{
    for (size_t i = 0; i < childCount; i++)
    {
        if (children[i].pid == handle)
        {
            children[i] = children[--childCount];
            return 1;
        }
    }
    return 0;
}

/* Keyboard hook: no key events arrive here, so the callback is only kept. */

intptr_t SetWindowsHookEx(int hookId, void *callback, intptr_t module, uint32_t threadId)
{
    hookProc = callback;
    return 1;
}

int UnhookWindowsHookEx(intptr_t hook)
{
    if (hook != 1 || hookProc == NULL)
    {
        return 0;
    }
    hookProc = NULL;
    return 1;
}

intptr_t CallNextHookEx(intptr_t hook, int code, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

intptr_t GetModuleHandle(const char *moduleName)
{
    return 1;
}

short GetAsyncKeyState(int key)
{
    return 0;
}

/* Window position: there is no window here, so moving one always succeeds. */

int SetWindowPos(intptr_t window, intptr_t insertAfter, int x, int y, int width, int height, uint32_t flags)
{
    return 1;
}
