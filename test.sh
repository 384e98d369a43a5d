#!/usr/bin/env bash
# Builds CourseRegistration and runs every test: rule tests and the site's jobs over HTTP with the
# site started in Development, then the sign-in tests with the site started in Testing.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build tests/CourseRegistration.Tests -nologo -v q || exit 1
rc=0
{ ./start.sh Development && dotnet test tests/CourseRegistration.Tests --no-build --filter "Environment!=Testing"; } || rc=1
{ ./start.sh Testing && dotnet test tests/CourseRegistration.Tests --no-build --filter "Environment=Testing"; } || rc=1
./stop.sh
exit $rc
