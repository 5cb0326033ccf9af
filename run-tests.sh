#!/usr/bin/env bash
# Installs what is missing (Mono, libgdiplus, Xvfb), builds every part and runs the tests under
# Mono inside Xvfb; exits non-zero when the build or any test fails.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-web4.0-cil libgdiplus xvfb xauth"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

dotnet build Backend.sln -nologo -v quiet
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow
