#!/usr/bin/env bash
# Installs what is missing (Debian's mono-devel and xvfb), builds, and runs the tests under Mono.
set -e
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  sudo=$([ "$(id -u)" = 0 ] || echo sudo)
  $sudo apt-get update
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y --no-install-recommends mono-devel xvfb xauth
fi
dotnet build tests/LicenseExamination.Tests
# The runner runs from the output folder: licence files are searched beside Application.ExecutablePath.
cd tests/LicenseExamination.Tests/bin/Debug/net48
MONO_IOMAP=all xvfb-run -a mono xunit.console.exe LicenseExamination.Tests.dll -parallel none
