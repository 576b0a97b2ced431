# Builds Screener.exe, its native libraries, the stand-ins from stubs/ and the tests into out/,
# which is also the program's working folder.
OUT     := out
CC      ?= gcc
CFLAGS  ?= -O2 -Wall -fPIC
VLCMARK := $(OUT)/C:\Program Files\VideoLAN\VLC\libvlc.dll

NATIVE := $(OUT)/libScreener64.so $(OUT)/libProcessing.NDI.Lib.x64.so $(OUT)/ndi-tool \
          $(OUT)/libmg_MP4MuxTool_r.so $(OUT)/libArduinoSync64.so $(OUT)/LibVlcPlayer64.exe \
          $(OUT)/LTCReaderTest.exe $(OUT)/BrowseForFolder.exe $(OUT)/BrowseForFolder

.PHONY: all managed native tests test clean
all: managed native

managed:
	dotnet build src/Screener.csproj -c Release -nologo -v q

native: $(NATIVE)
	touch '$(VLCMARK)'

$(OUT):
	mkdir -p $(OUT)

$(OUT)/libScreener64.so: src/keyer/keyer.c | $(OUT)
	$(CC) $(CFLAGS) -shared -o $@ $<

$(OUT)/libProcessing.NDI.Lib.x64.so: stubs/ndi/ndi.c stubs/ndi/ndi.h | $(OUT)
	$(CC) $(CFLAGS) -shared -o $@ stubs/ndi/ndi.c -lpthread -lm

$(OUT)/ndi-tool: stubs/ndi/ndi_tool.c stubs/ndi/ndi.h $(OUT)/libProcessing.NDI.Lib.x64.so
	$(CC) $(CFLAGS) -o $@ stubs/ndi/ndi_tool.c -L$(OUT) -l:libProcessing.NDI.Lib.x64.so -Wl,-rpath,'$$ORIGIN' -lpthread -lm

$(OUT)/libmg_MP4MuxTool_r.so: stubs/mux/mux.c | $(OUT)
	$(CC) $(CFLAGS) -shared -o $@ $< -lpthread

$(OUT)/libArduinoSync64.so: stubs/ardsync/ardsync.c | $(OUT)
	$(CC) $(CFLAGS) -shared -o $@ $<

$(OUT)/LibVlcPlayer64.exe: stubs/player/player.c | $(OUT)
	$(CC) $(CFLAGS) -o $@ $< -lpthread

$(OUT)/LTCReaderTest.exe: stubs/ltctest/ltctest.c | $(OUT)
	$(CC) $(CFLAGS) -o $@ $<

$(OUT)/BrowseForFolder.exe: stubs/browse/BrowseForFolder.cs | $(OUT)
	mcs -nologo -r:System.Windows.Forms -r:System.Drawing -out:$@ $<

$(OUT)/BrowseForFolder: stubs/browse/BrowseForFolder | $(OUT)
	cp $< $@ && chmod +x $@

tests: all
	dotnet build tests/Screener.Tests/Screener.Tests.csproj -c Release -nologo -v q

test: tests
	cd $(OUT) && mono xunit.console.exe Screener.Tests.dll -noshadow -parallel none

clean:
	rm -rf $(OUT) src/obj tests/Screener.Tests/obj
