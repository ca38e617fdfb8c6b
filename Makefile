# Builds the library, the COM server stand-in in stubs/, the tests and the example.
export LD_LIBRARY_PATH := $(CURDIR)/stubs

.PHONY: build test example

build: stubs/libole32.so
	dotnet build src

stubs/libole32.so: stubs/ole32.c
	cc -shared -fPIC -o $@ $<

test: stubs/libole32.so
	dotnet test tests

example: stubs/libole32.so
	dotnet build example
	mono example/bin/Debug/net48/Example.exe
