/* Stand-in for the native Mac capture plug-in: keeps the callbacks and writes a plain record (frame rate, then one line per frame) instead of a movie. */
#include <stdio.h>

typedef void (*StartedCallback)(int fps);
typedef void (*EndedCallback)(void);
typedef void (*ResolutionCallback)(int width, int height);

static StartedCallback started;
static EndedCallback ended;
static ResolutionCallback changeResolution;
static FILE *file;
static char fileName[4096] = "capture.mov";
static int width, height, frames;

void RegisterCaptureStartCallback(StartedCallback callback)
{
	started = callback;
}

void RegisterCaptureEndCallback(EndedCallback callback)
{
	ended = callback;
}

void RegisterChangeResolutionCallback(ResolutionCallback callback)
{
	changeResolution = callback;
}

void StartUnityCapture(int openWindow)
{
	(void)openWindow;
}

void ResolutionDidChange(int newWidth, int newHeight)
{
	width = newWidth;
	height = newHeight;
}

void UpdateFileNameFromUnity(const char *newFileName)
{
	snprintf(fileName, sizeof fileName, "%s", newFileName);
}

void StartStopCapture(void)
{
	if (file)
	{
		fclose(file);
		file = NULL;
		if (ended)
			ended();
		return;
	}
	file = fopen(fileName, "w");
	if (!file)
		return;
	frames = 0;
	fprintf(file, "fps 30\n");
	if (started)
		started(30);
}

void CaptureFrame(float time)
{
	if (file)
		fprintf(file, "frame %d time %g\n", ++frames, time);
}

void CleanUp(void)
{
	if (file)
		fclose(file);
	file = NULL;
	started = NULL;
	ended = NULL;
	changeResolution = NULL;
}
