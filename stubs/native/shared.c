/* Stand-in for the device's native plug-in "shared" (every [DllImport("shared")] entry point of src/Shared):
 * a plain device that records what the game asked and answers with plain values.
 * Host-side functions (stand-in only):
 *   void Stub_SetCallbackFunction(void (*fn)(intptr_t handle))  fn(handle) runs a NativeCallback's GCHandle
 *   void Stub_SetBundleId(const char*)          default "com.example.game"
 *   void Stub_SetVersionName(const char*)       default "1.0" (a name ending in "d" is a debug build)
 *   void Stub_SetDownloadingExpansion(int)      default 0
 *   void Stub_SetVideoDuration(float seconds)   length of videos opened afterwards, default 2 s
 *   void Stub_SetVideoSize(int w, int h)        frame size of videos opened afterwards, default 640x360
 *   int  Stub_AlertView_PressButton(int index)  presses a button of the open alert; 0 if none is open
 *   int  Stub_MailView_Close(int status)        closes the shown mail view (MailViewStatus number); 0 if none
 *   int  Stub_WebView_Close(void)               the user closes the web view on screen; 0 if none
 *   void Stub_Store_SetProductPurchased(const char* productId)  the only way a product becomes Purchased
 * Read-backs (each returns a malloc'd copy or NULL: declare them as `string` returns in C#):
 *   Stub_GetLastUrl, Stub_GetLastAppStoreId, Stub_GetAlertTitle, Stub_GetAlertMessage, Stub_GetMailSubject,
 *   Stub_GetMailRecipients (comma separated), Stub_GetWebViewUrl (url or html);
 *   int Stub_GetAlertButtonCount(void), int Stub_GetIsSleepEnabled(void),
 *   int Stub_GetActivityIndicator(float *x, float *y)  the last indicator made: 1 shown, 0 hidden, -1 none (deleted).
 * Store state is read with Shared_StoreManager_GetState / _GetProductState themselves. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>

static void (*callback_fn)(intptr_t);
static void (*log_fn)(const char *);

static void fire(intptr_t handle) { if (callback_fn && handle) callback_fn(handle); }

static void logf_(const char *fmt, ...) {
    if (!log_fn) return;
    char buf[1024];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(buf, sizeof buf, fmt, ap);
    va_end(ap);
    log_fn(buf);
}

static char *dup_(const char *s) { return s ? strcpy(malloc(strlen(s) + 1), s) : NULL; }
static void set_str(char **dst, const char *src) { free(*dst); *dst = dup_(src); }
static const char *or_empty(const char *s) { return s ? s : ""; }

void Stub_SetCallbackFunction(void (*fn)(intptr_t)) { callback_fn = fn; }
void Shared_Debug_SetLogFunction(void (*fn)(const char *)) { log_fn = fn; }

/* ---- NativeTool ---- */
static char bundle_id[256] = "com.example.game", version_name[64] = "1.0";
static char *last_url, *last_app_store_id;
static int downloading_expansion, sleep_enabled = 1, external_media_playing;

void Stub_SetBundleId(const char *s) { snprintf(bundle_id, sizeof bundle_id, "%s", or_empty(s)); }
void Stub_SetVersionName(const char *s) { snprintf(version_name, sizeof version_name, "%s", or_empty(s)); }
void Stub_SetDownloadingExpansion(int on) { downloading_expansion = on != 0; }
char *Stub_GetLastUrl(void) { return dup_(last_url); }
char *Stub_GetLastAppStoreId(void) { return dup_(last_app_store_id); }
int Stub_GetIsSleepEnabled(void) { return sleep_enabled; }

void Shared_NativeTool_OpenUrl(const char *url) { set_str(&last_url, url); logf_("native: OpenUrl %s", or_empty(url)); }
const char *Shared_NativeTool_GetBundleId(void) { return bundle_id; }
const char *Shared_NativeTool_GetVersionName(void) { return version_name; }
int Shared_NativeTool_GetIsExternalMediaPlaying(void) { return external_media_playing; }
void Shared_NativeTool_PauseExternalMedia(void) { external_media_playing = 0; }
float Shared_NativeTool_GetExternalMediaVolume(void) { return 1.0f; }
int Shared_NativeTool_GetIsDownloadingExpansion(void) { return downloading_expansion; }
void Shared_NativeTool_SetIsSleepEnabled(int on) { sleep_enabled = on != 0; logf_("native: SetIsSleepEnabled %d", sleep_enabled); }
/* Only the game itself is installed on this device. */
int Shared_NativeTool_CheckIsAppInstalled(const char *id) { return id && strcmp(id, bundle_id) == 0; }
void Shared_NativeTool_OpenApp(const char *id) { logf_("native: OpenApp %s", or_empty(id)); }
void Shared_NativeTool_OpenAppStore(const char *id) { set_str(&last_app_store_id, id); logf_("native: OpenAppStore %s", or_empty(id)); }

/* ---- AlertView: shown as soon as it is made ---- */
typedef struct { intptr_t cb; int clicked; } Alert;
static Alert *open_alert;
static char *alert_title, *alert_message;
static int alert_buttons;

Alert *Shared_AlertView_New(intptr_t cb, const char *title, const char *message, const char **buttons) {
    Alert *a = calloc(1, sizeof *a);
    a->cb = cb; a->clicked = -1;
    set_str(&alert_title, title); set_str(&alert_message, message);
    for (alert_buttons = 0; buttons && buttons[alert_buttons]; alert_buttons++) {}
    open_alert = a;
    logf_("native: AlertView \"%s\" \"%s\" (%d buttons)", or_empty(title), or_empty(message), alert_buttons);
    return a;
}
void Shared_AlertView_Delete(Alert *a) { if (a == open_alert) open_alert = NULL; free(a); }
int Shared_AlertView_GetClickedButtonIndex(Alert *a) { return a ? a->clicked : -1; }

int Stub_AlertView_PressButton(int index) {
    Alert *a = open_alert;
    if (!a) return 0;
    a->clicked = index; open_alert = NULL;
    logf_("native: AlertView button %d", index);
    fire(a->cb);
    return 1;
}
char *Stub_GetAlertTitle(void) { return dup_(alert_title); }
char *Stub_GetAlertMessage(void) { return dup_(alert_message); }
int Stub_GetAlertButtonCount(void) { return alert_buttons; }

/* ---- MailView ---- */
typedef struct { intptr_t cb; int status; } Mail;
static Mail *shown_mail;
static char *mail_subject, *mail_recipients;

Mail *Shared_MailView_New(intptr_t cb, const char *subject, const char *body, const char **recipients) {
    Mail *m = calloc(1, sizeof *m);
    m->cb = cb;
    set_str(&mail_subject, subject);
    size_t len = 1;
    for (int i = 0; recipients && recipients[i]; i++) len += strlen(recipients[i]) + 1;
    free(mail_recipients);
    mail_recipients = calloc(1, len);
    for (int i = 0; recipients && recipients[i]; i++) {
        if (i) strcat(mail_recipients, ",");
        strcat(mail_recipients, recipients[i]);
    }
    logf_("native: MailView to \"%s\" subject \"%s\" body \"%s\"", mail_recipients, or_empty(subject), or_empty(body));
    return m;
}
void Shared_MailView_Delete(Mail *m) { if (m == shown_mail) shown_mail = NULL; free(m); }
void Shared_MailView_Show(Mail *m) { if (m) shown_mail = m; }
void Shared_MailView_AddAttachment(Mail *m, const char *name, const char *mime, const unsigned char *data, int len) {
    (void)data;
    (void)m;
    logf_("native: MailView attachment %s (%s, %d bytes)", or_empty(name), or_empty(mime), len);
}
int Shared_MailView_GetStatus(Mail *m) { return m ? m->status : 0; }

int Stub_MailView_Close(int status) {
    Mail *m = shown_mail;
    if (!m) return 0;
    m->status = status; shown_mail = NULL;
    logf_("native: MailView closed with status %d", status);
    fire(m->cb);
    return 1;
}
char *Stub_GetMailSubject(void) { return dup_(mail_subject); }
char *Stub_GetMailRecipients(void) { return dup_(mail_recipients); }

/* ---- WebView: Initial, Loading once a url/html is set, Loaded after it has been seen loading on screen;
 * an empty url is an Error. It has a parent while on screen. ---- */
enum { WV_INITIAL, WV_LOADING, WV_LOADED, WV_ERROR };
typedef struct { int state, on_screen, seen_loading; } Web;
static Web *shown_web;
static char *web_url;

Web *Shared_WebView_New(void) { return calloc(1, sizeof(Web)); }
void Shared_WebView_Delete(Web *w) { if (w == shown_web) shown_web = NULL; free(w); }
void Shared_WebView_AddNavigationBar(Web *w, const char *back, const char *close) {
    (void)w;
    logf_("native: WebView navigation bar \"%s\" \"%s\"", or_empty(back), or_empty(close));
}
static void web_load(Web *w, const char *what, const char *s) {
    if (!w) return;
    set_str(&web_url, s);
    w->state = (s && *s) ? WV_LOADING : WV_ERROR;
    w->seen_loading = 0;
    logf_("native: WebView %s %s", what, or_empty(s));
}
void Shared_WebView_SetUrl(Web *w, const char *url) { web_load(w, "url", url); }
void Shared_WebView_SetHtml(Web *w, const char *html) { web_load(w, "html", html); }
void Shared_WebView_Show(Web *w) { if (w) { w->on_screen = 1; shown_web = w; } }
void Shared_WebView_Hide(Web *w) { if (w) { w->on_screen = 0; if (w == shown_web) shown_web = NULL; } }
int Shared_WebView_GetHasParent(Web *w) { return w ? w->on_screen : 0; }
int Shared_WebView_GetState(Web *w) {
    if (!w) return WV_INITIAL;
    if (w->state == WV_LOADING && w->on_screen) {
        if (w->seen_loading) w->state = WV_LOADED;
        else w->seen_loading = 1;
    }
    return w->state;
}
void Shared_WebView_EvaluateJavascript(Web *w, const char *js) { (void)w; logf_("native: WebView javascript %s", or_empty(js)); }

int Stub_WebView_Close(void) {
    if (!shown_web) return 0;
    Shared_WebView_Hide(shown_web);
    return 1;
}
char *Stub_GetWebViewUrl(void) { return dup_(web_url); }

/* ---- ActivityIndicator ---- */
typedef struct { float x, y; int shown; } Indicator;
static Indicator *last_indicator;

Indicator *Shared_ActivityIndicator_New(float x, float y) {
    Indicator *i = calloc(1, sizeof *i);
    i->x = x; i->y = y; i->shown = 1;
    return last_indicator = i;
}
void Shared_ActivityIndicator_Delete(Indicator *i) { if (i == last_indicator) last_indicator = NULL; free(i); }
int Stub_GetActivityIndicator(float *x, float *y) {
    if (!last_indicator) return -1;
    *x = last_indicator->x; *y = last_indicator->y;
    return last_indicator->shown;
}
void Shared_ActivityIndicator_Show(Indicator *i) { if (i) i->shown = 1; }
void Shared_ActivityIndicator_Hide(Indicator *i) { if (i) i->shown = 0; }
void Shared_ActivityIndicator_SetColor(Indicator *i, float r, float g, float b) { (void)i; (void)r; (void)g; (void)b; }

/* ---- StoreManager: answers unpaid. Layout of Shared.StoreProduct (strings marshalled as char*, freed by
 * the .NET marshaller with free(), so they are malloc'd here). ---- */
typedef struct { char *identifier, *name, *description, *displayPrice, *currency, *countryCode; float price; } StoreProduct;
enum { SP_INITIAL, SP_PROCESSING, SP_PROVIDABLE, SP_FAILED, SP_CANCELLED, SP_PURCHASED };
enum { SM_READY, SM_REQUESTING, SM_RESTORING, SM_ERROR };
typedef struct { char *id; int listed, state; } Product;
static Product *products;
static int product_count, store_state, did_request;

static Product *find_product(const char *id, int add) {
    if (!id) return NULL;
    for (int i = 0; i < product_count; i++) if (strcmp(products[i].id, id) == 0) return &products[i];
    if (!add) return NULL;
    products = realloc(products, (product_count + 1) * sizeof *products);
    Product *p = &products[product_count++];
    p->id = dup_(id); p->listed = 0; p->state = SP_INITIAL;
    return p;
}

static void fill_product(StoreProduct *out, const Product *p) {
    set_str(&out->identifier, p->id);
    set_str(&out->name, p->id);
    set_str(&out->description, p->id);
    set_str(&out->displayPrice, "$0.99");
    set_str(&out->currency, "USD");
    set_str(&out->countryCode, "US");
    out->price = 0.99f;
}

void Stub_Store_SetProductPurchased(const char *id) {
    Product *p = find_product(id, 1);
    if (p) p->state = SP_PURCHASED;
}

int Shared_StoreManager_GetDidRequestProducts(void) { return did_request; }
void Shared_StoreManager_RequestProducts(intptr_t cb, const char **ids, int count) {
    for (int i = 0; i < count; i++) {
        Product *p = find_product(ids[i], 1);
        if (p) p->listed = 1;
    }
    did_request = 1;
    store_state = SM_READY;
    logf_("native: Store requested %d products", count);
    fire(cb);
}
void Shared_StoreManager_RestoreTransactions(intptr_t cb) {
    logf_("native: Store restored no transactions");
    store_state = SM_READY;
    fire(cb);
}
void Shared_StoreManager_BuyProduct(intptr_t cb, const char *id) {
    Product *p = find_product(id, 1);
    if (p && p->state != SP_PURCHASED) p->state = SP_FAILED;
    logf_("native: Store buy %s: %s", or_empty(id), p && p->state == SP_PURCHASED ? "already purchased" : "failed");
    fire(cb);
}
int Shared_StoreManager_GetProductState(const char *id) { Product *p = find_product(id, 0); return p ? p->state : SP_INITIAL; }
int Shared_StoreManager_GetState(void) { return store_state; }
void Shared_StoreManager_ProvideProduct(const char *id) {
    (void)id;
}
int Shared_StoreManager_GetProductCount(void) {
    int n = 0;
    for (int i = 0; i < product_count; i++) n += products[i].listed;
    return n;
}
void Shared_StoreManager_GetProducts(StoreProduct *out, int count) {
    for (int i = 0, n = 0; i < product_count && n < count; i++)
        if (products[i].listed) fill_product(&out[n++], &products[i]);
}
void Shared_StoreManager_GetProduct(StoreProduct *out, const char *id) {
    Product *p = find_product(id, 0);
    if (p && p->listed) fill_product(out, p);
}

/* ---- VideoTexture: plays in game time; Update returns VideoTextureState (Paused, Playing, Done).
 * loopMax is how many times the video plays through (default 1; 0 or less plays on endlessly). ---- */
enum { VT_PAUSED, VT_PLAYING, VT_DONE };
typedef struct { float duration, time; int state, loop_max, loops, texture_set, width, height; } Video;
static float video_duration = 2.0f;
static int video_width = 640, video_height = 360;

void Stub_SetVideoDuration(float seconds) { video_duration = seconds; }
void Stub_SetVideoSize(int w, int h) { video_width = w; video_height = h; }

Video *Shared_VideoTexture_New(const char *video, const char *audio, int stream) {
    Video *v = calloc(1, sizeof *v);
    v->duration = video_duration; v->loop_max = 1; v->width = video_width; v->height = video_height;
    logf_("native: VideoTexture %s (audio %s%s)", or_empty(video), or_empty(audio), stream ? ", streamed" : "");
    return v;
}
void Shared_VideoTexture_Delete(Video *v) { free(v); }
void Shared_VideoTexture_SetTexture(Video *v, int id) { (void)id; if (v) v->texture_set = 1; }
void Shared_VideoTexture_Play(Video *v) { if (v && v->state != VT_DONE) v->state = VT_PLAYING; }
void Shared_VideoTexture_Pause(Video *v) { if (v && v->state == VT_PLAYING) v->state = VT_PAUSED; }
void Shared_VideoTexture_SetLoopMax(Video *v, int n) { if (v) v->loop_max = n; }
int Shared_VideoTexture_Update(Video *v, float elapsed) {
    if (!v) return VT_PAUSED;
    if (v->state != VT_PLAYING) return v->state;
    v->time += elapsed;
    while (v->duration > 0 && v->time >= v->duration) {
        v->loops++;
        if (v->loop_max > 0 && v->loops >= v->loop_max) { v->time = v->duration; v->state = VT_DONE; break; }
        v->time -= v->duration;
    }
    if (v->duration <= 0) v->state = VT_DONE;
    return v->state;
}
void Shared_VideoTexture_GetSize(Video *v, int *w, int *h) { if (v) { *w = v->width; *h = v->height; } }
void Shared_VideoTexture_SetVolume(Video *v, float volume) { (void)v; (void)volume; }
void Shared_VideoTexture_SetIsMuted(Video *v, int muted) { (void)v; (void)muted; }
/* Ready as soon as the player has a texture to write into. */
int Shared_VideoTexture_GetDidInitTexture(Video *v) { return v ? v->texture_set : 0; }
void Shared_VideoTexture_SetFrame(Video *v, int x, int y, int w, int h) {
    (void)v; (void)x; (void)y; (void)w; (void)h;
}
