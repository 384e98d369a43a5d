#!/usr/bin/env python3
"""Stand-in for the central authentication service, which is not reachable from these machines.

Answers the SOAP operation Authenticate (namespace and action as in src/Helpers/AuthenticationService.cs)
with true when the WS-Security UsernameToken of the request names a line "username:password" of
accounts.txt beside this file, and with false otherwise.
Usage: authservice.py <port>
"""
import os
import sys
import xml.etree.ElementTree as ElementTree
from http.server import BaseHTTPRequestHandler, HTTPServer

NAMESPACE = "http://medcenter.example/services/employee/Authentication/"
SECURITY = "{http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd}"
ACCOUNTS = os.path.join(os.path.dirname(os.path.abspath(__file__)), "accounts.txt")

RESPONSE = """<?xml version="1.0" encoding="utf-8"?>
<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>
<AuthenticateResponse xmlns="{0}"><AuthenticateResult>{1}</AuthenticateResult></AuthenticateResponse>
</soap:Body></soap:Envelope>"""


def accounts():
    with open(ACCOUNTS, encoding="utf-8") as lines:
        return {tuple(line.rstrip("\n").split(":", 1)) for line in lines if ":" in line}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.headers.get("SOAPAction", "").strip('"') != NAMESPACE + "Authenticate":
            self.send_error(400, "Unknown SOAP action")
            return
        envelope = ElementTree.fromstring(self.rfile.read(int(self.headers["Content-Length"])))
        token = envelope.find(".//" + SECURITY + "UsernameToken")
        valid = token is not None and (token.findtext(SECURITY + "Username", ""),
                                       token.findtext(SECURITY + "Password", "")) in accounts()
        body = RESPONSE.format(NAMESPACE, "true" if valid else "false").encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
