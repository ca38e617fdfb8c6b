# Builds the library and runs the tests.
.PHONY: build test

build:
	dotnet build src

test:
	dotnet test tests
