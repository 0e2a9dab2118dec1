/* Stand-in for the maker's lib/kit/libZalmeniaAppKit.dylib (AppKit wrapper): only the calls the code makes.
 * The pasteboard is kept in a file (RBX_STUB_CLIPBOARD, default $TMPDIR/rbx-stub-clipboard): first line
 * "text" or "files", then the text, or one path a line. The screens come from RBX_STUB_SCREENS,
 * "x,y,width,height" per screen separated by ';' (default one 1920x1080 screen at 0,0). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static const char *clipboard_path(void)
{
    static char path[4096];
    const char *env = getenv("RBX_STUB_CLIPBOARD");
    if (env && *env) return env;
    const char *tmp = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/rbx-stub-clipboard", tmp && *tmp ? tmp : "/tmp");
    return path;
}

static char *read_clipboard(const char *kind)
{
    FILE *f = fopen(clipboard_path(), "rb");
    if (!f) return strdup("");
    char head[16] = {0};
    if (!fgets(head, sizeof head, f) || strncmp(head, kind, strlen(kind)) != 0 || head[strlen(kind)] != '\n') {
        fclose(f);
        return strdup("");
    }
    fseek(f, 0, SEEK_END);
    long end = ftell(f);
    long start = (long)strlen(head);
    fseek(f, start, SEEK_SET);
    char *body = calloc(1, end - start + 1);
    size_t n = fread(body, 1, end - start, f);
    body[n] = 0;
    fclose(f);
    return body;
}

void SetClipboardText(const char *text)
{
    FILE *f = fopen(clipboard_path(), "wb");
    if (!f) return;
    fprintf(f, "text\n%s", text ? text : "");
    fclose(f);
}

char *GetClipboardText(void) { return read_clipboard("text"); }

void SetClipboardFiles(const char **files, int count)
{
    FILE *f = fopen(clipboard_path(), "wb");
    if (!f) return;
    fputs("files\n", f);
    for (int i = 0; i < count; i++) fprintf(f, i ? "\n%s" : "%s", files[i]);
    fclose(f);
}

/* newline-separated paths */
char *GetClipboardFiles(void) { return read_clipboard("files"); }

void FreeCString(char *s) { free(s); }

typedef struct { double x, y, width, height; } rect;

/* writes a malloc'ed array of the screens' rects to *rects and returns their count */
int GetScreenRects(rect **rects)
{
    const char *env = getenv("RBX_STUB_SCREENS");
    char *spec = strdup(env && *env ? env : "0,0,1920,1080");
    int count = 0;
    rect *list = NULL;
    for (char *save = NULL, *part = strtok_r(spec, ";", &save); part; part = strtok_r(NULL, ";", &save)) {
        rect r;
        if (sscanf(part, "%lf,%lf,%lf,%lf", &r.x, &r.y, &r.width, &r.height) != 4) continue;
        list = realloc(list, sizeof(rect) * (count + 1));
        list[count++] = r;
    }
    free(spec);
    *rects = list;
    return count;
}
