/* Stand-in for kernel32.dll (Windows): RtlMoveMemory copies memory; LoadLibrary/GetProcAddress/FreeLibrary use dlopen.
   A Windows name "dir\Name.dll" loads "dir/libName.so", looked up from the working folder and then from the folder
   of this library (the program's folder). A C++-mangled name "?Name@@..." is looked up as "Name". */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

void RtlMoveMemory(void *dst, const void *src, uint32_t len) { memmove(dst, src, len); }

static void *load(const char *name)
{
	char path[4096], dir[4096] = "", rel[2048];
	size_t n = strlen(name);
	if (n >= sizeof(rel) - 8) return NULL;
	strcpy(rel, name);
	for (char *p = rel; *p; p++) if (*p == '\\') *p = '/';
	if (n > 4 && strcasecmp(rel + n - 4, ".dll") == 0) rel[n - 4] = 0;
	char *slash = strrchr(rel, '/');
	const char *base = slash ? slash + 1 : rel;
	int dlen = slash ? (int)(slash - rel + 1) : 0;
	Dl_info info;
	if (dladdr((void *)load, &info) && info.dli_fname && strrchr(info.dli_fname, '/'))
		snprintf(dir, sizeof(dir), "%.*s", (int)(strrchr(info.dli_fname, '/') - info.dli_fname + 1), info.dli_fname);
	snprintf(path, sizeof(path), "./%.*slib%s.so", dlen, rel, base);
	void *h = dlopen(path, RTLD_NOW);
	if (!h && dir[0]) {
		snprintf(path, sizeof(path), "%s%.*slib%s.so", dir, dlen, rel, base);
		h = dlopen(path, RTLD_NOW);
	}
	return h;
}

/* The program declares LoadLibrary with CharSet.Unicode: the name arrives as UTF-16. */
void *LoadLibrary(const uint16_t *name)
{
	char s[2048];
	size_t i = 0;
	if (!name) return NULL;
	for (; *name && i + 4 < sizeof(s); name++) {
		unsigned c = *name;
		if (c < 0x80) s[i++] = (char)c;
		else if (c < 0x800) { s[i++] = (char)(0xC0 | c >> 6); s[i++] = (char)(0x80 | (c & 0x3F)); }
		else { s[i++] = (char)(0xE0 | c >> 12); s[i++] = (char)(0x80 | (c >> 6 & 0x3F)); s[i++] = (char)(0x80 | (c & 0x3F)); }
	}
	s[i] = 0;
	return load(s);
}
void *LoadLibraryW(const uint16_t *name) { return LoadLibrary(name); }

void *GetProcAddress(void *module, const char *name)
{
	char plain[512];
	if (!module || !name) return NULL;
	if (name[0] == '?') {
		const char *end = strstr(name, "@@");
		size_t n = end ? (size_t)(end - name - 1) : strlen(name + 1);
		if (n >= sizeof(plain)) return NULL;
		memcpy(plain, name + 1, n);
		plain[n] = 0;
		name = plain;
	}
	return dlsym(module, name);
}

int FreeLibrary(void *module) { return module && dlclose(module) == 0; }
