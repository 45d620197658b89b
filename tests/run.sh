#!/bin/bash
# Builds the program and its tests, then runs the tests under Mono in a virtual X display, with
# HOME in a scratch folder that holds the sample store's registration, the archive and the log.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/WLM2Entourage.Tests/WLM2Entourage.Tests.csproj
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export HOME="$(mktemp -d)" MONO_IOMAP=all
mkdir "$HOME/Desktop"
sh stubs/register-store.sh
xvfb-run -a mono "$runner" tests/WLM2Entourage.Tests/bin/Debug/net48/WLM2Entourage.Tests.dll
