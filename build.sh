#!/usr/bin/env bash
# Builds every part and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
projects=(
  Dorvero.Core/Dorvero.Core.csproj
  tests/Core.Tests/Core.Tests.csproj
  stubs/OfficeInterop/OfficeInterop.csproj
  Dorvero.Office.Extension/Dorvero.Office.Extension.csproj
  tests/Office.Tests/Office.Tests.csproj
  stubs/AppServer/AppServer.csproj
  tests/Server.Tests/Server.Tests.csproj
  Dorvero.Outlook.Synkronisering/Dorvero.Outlook.Synkronisering.csproj
  tests/Sync.Tests/Sync.Tests.csproj
  OutlookAddins/OutlookAddins.csproj
  stubs/OutlookHost/OutlookHost.csproj
  tests/AddIn.Tests/AddIn.Tests.csproj
)
for project in "${projects[@]}"; do
  dotnet build "$project" -nologo -v quiet
done
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
status=0
log=$(mktemp)
for tests in bin/*.Tests/*.Tests.dll; do
  xvfb-run -a mono "$runner" "$tests" -noshadow | tee -a "$log" || status=1
done
# One closing line for all the test assemblies: "N passed, N failed".
awk '/Total: [0-9]+, Errors:/ { gsub(",", ""); total += $3; failed += $5 + $7; skipped += $9 }
     END { printf "%d passed, %d failed, %d skipped\n", total - failed - skipped, failed, skipped }' "$log"
rm -f "$log"
exit $status
