/*
 * Stand-in for libLV.dll, the native renderer and model engine that LANROREN drives through
 * src/libLV/classes/classlibLVDLL.cs. The real engine can't be had; this one draws nothing. It
 * keeps the state that the window hands it, holds the model as the text of an OBJ file (each
 * "o" line is one frame of its time series) and answers through the three callbacks.
 * 0 is success, any other value failure.
 *
 * Windows: cl /LD libLV.c /Fe:libLV.dll     Linux (the tests): cc -shared -fPIC -o libLV.dll.so libLV.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define LV_CALL __stdcall
#define LV_API __declspec(dllexport) int LV_CALL
#else
#define LV_CALL
#define LV_API int
#endif

#define SELECTED_FILE "libLV_selected.txt" /* path of the model to open at the next start */
#define CACHE_FILE "libLV_cache.obj"       /* the model as it was at exit */

typedef void (LV_CALL *lv_callback)(int progress, int isAutoHide, const char *strProcess);

static struct {
    lv_callback progressCallback, frameCallback, undoRedoCallback;
    void *window;
    int active, clipPlane, viewPosition, spin, sliderPos[4];
    char topologyType;
    int skeleton, rotationAxis, slice, surface, surfaceVertex, line, skeletonLine, skeletonSurfacevertex;
    char *model, *resetModel; /* the open model, and the same as it was opened */
    int frameCount, frame, playing;
} lv;

static char *read_text(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *text = NULL;
    long size;
    if (!f) return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (size = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0 &&
        (text = malloc(size + 1)) != NULL) {
        if (fread(text, 1, size, f) == (size_t)size) {
            text[size] = '\0';
        } else {
            free(text);
            text = NULL;
        }
    }
    fclose(f);
    return text;
}

static int write_text(const char *path, const char *text)
{
    FILE *f = fopen(path, "wb");
    int ok;
    if (!f) return 1;
    ok = fputs(text, f) >= 0;
    return (fclose(f) == 0 && ok) ? 0 : 1;
}

/* Counts the lines that start with the OBJ keyword key. */
static int count_lines(const char *text, char key)
{
    int n = 0;
    const char *p;
    for (p = text; p; p = strchr(p, '\n')) {
        if (*p == '\n') p++;
        if (p[0] == key && (p[1] == ' ' || p[1] == '\t')) n++;
    }
    return n;
}

static char *copy_text(const char *text)
{
    char *copy = malloc(strlen(text) + 1);
    return copy ? strcpy(copy, text) : NULL;
}

static void report(lv_callback callback, int a, int b, const char *text)
{
    if (callback) callback(a, b, text);
}

/* Makes text (owned from here on) the open model and its reset data. */
static int open_model(char *text)
{
    int n;
    if (!text) return 1;
    report(lv.progressCallback, 0, 0, "Opening model");
    free(lv.model);
    free(lv.resetModel);
    lv.model = text;
    lv.resetModel = copy_text(text);
    n = count_lines(text, 'o');
    lv.frameCount = n > 0 ? n : 1;
    lv.frame = 0;
    report(lv.progressCallback, 100, 1, "Model opened");
    report(lv.undoRedoCallback, 1, 0, "");
    report(lv.undoRedoCallback, 2, 0, "");
    return 0;
}

LV_API libLV_Create(void) { return 0; }

LV_API libLV_Destroy(void)
{
    free(lv.model);
    free(lv.resetModel);
    memset(&lv, 0, sizeof lv);
    return 0;
}

LV_API libLV_set_WindowHandle(void *hMain) { lv.window = hMain; return 0; }
LV_API libLV_SetCallback(lv_callback callback) { lv.progressCallback = callback; return 0; }
LV_API libLV_FrameSetCallback(lv_callback callback) { lv.frameCallback = callback; return 0; }
LV_API libLV_UndoRedoSetEnable(lv_callback callback) { lv.undoRedoCallback = callback; return 0; }
LV_API libLV_SetMainWindowActive(int isActive) { lv.active = isActive; return 0; }

LV_API libLV_Exit(void)
{
    return lv.model ? write_text(CACHE_FILE, lv.model) : 0;
}

LV_API libLV_OnSelectModel(const char *strPath, int *canReadModel)
{
    char *text = read_text(strPath);
    int result = (text && count_lines(text, 'v') > 0) ? write_text(SELECTED_FILE, strPath) : 1;
    free(text);
    if (result) *canReadModel = 0;
    return result;
}

LV_API libLV_OnOpen(void)
{
    char *path = read_text(SELECTED_FILE);
    char *text = path ? read_text(path) : NULL;
    free(path);
    if (text) remove(CACHE_FILE);
    return open_model(text);
}

LV_API libLV_OnOpenCache(void) { return open_model(read_text(CACHE_FILE)); }

LV_API libLV_OnReadResetCache(void)
{
    return lv.resetModel ? open_model(copy_text(lv.resetModel)) : 1;
}

LV_API libLV_SetTopologyType(char topologyType) { lv.topologyType = topologyType; return 0; }

LV_API libLV_SetSliderPos(int sldID, int sldPos)
{
    if (sldID < 0 || sldID > 3) return 1;
    lv.sliderPos[sldID] = sldPos;
    return 0;
}

LV_API libLV_OnRenderSkeleton(void) { lv.skeleton = !lv.skeleton; return 0; }
LV_API libLV_OnRenderRotationaxis(void) { lv.rotationAxis = !lv.rotationAxis; return 0; }
LV_API libLV_OnRenderSlice(void) { lv.slice = !lv.slice; return 0; }
LV_API libLV_OnRenderSurface(void) { lv.surface = !lv.surface; return 0; }
LV_API libLV_OnRenderSurfacevertex(void) { lv.surfaceVertex = !lv.surfaceVertex; return 0; }
LV_API libLV_OnRenderLine(void) { lv.line = !lv.line; return 0; }

LV_API libLV_OnRenderSkeletonLine(void) { lv.skeletonLine = !lv.skeletonLine; return 0; }
LV_API libLV_OnRenderSkeletonSurfacevertex(void) { lv.skeletonSurfacevertex = !lv.skeletonSurfacevertex; return 0; }

LV_API libLV_SetClipPlane(int isClipPlane) { lv.clipPlane = isClipPlane; return 0; }

LV_API libLV_SetGLViewPosition(int viewPosition) { lv.viewPosition = viewPosition; return 0; }
LV_API libLV_SetGLViewSpin(int spinDir) { lv.spin = spinDir; return 0; }

LV_API libLV_GetFrameCount(void) { return lv.model ? lv.frameCount : 0; }

LV_API libLV_SetFrameNumber(int frameNum)
{
    if (!lv.model || frameNum < 0 || frameNum >= lv.frameCount) return 1;
    lv.frame = frameNum;
    return 0;
}

/* Each start moves to the next frame and reports it counted from 1. */
LV_API libLV_OnPlayPause(void)
{
    if (!lv.model) return 1;
    lv.playing = !lv.playing;
    if (lv.playing) {
        lv.frame = (lv.frame + 1) % lv.frameCount;
        report(lv.frameCallback, lv.frame + 1, 0, "");
    }
    return 0;
}

/* Edits come from mouse work in the drawn view, which this stand-in doesn't draw: nothing to undo or redo. */
LV_API libLV_OnUndoRedo(int cmdID)
{
    report(lv.undoRedoCallback, cmdID, 0, "");
    return 1;
}

LV_API libLV_OnSaveCurrentModel(const char *strPath)
{
    return lv.model ? write_text(strPath, lv.model) : 1;
}
